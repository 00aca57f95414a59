using com.galnotia.sw.client.proxy.standard;
using com.galnotia.sw.model.client.system;
using Microsoft.AspNetCore.Builder;
using Xunit;
using Proxy = com.galnotia.sw.client.proxy.standard;

// Starts the stand-in back end (stubs/backend) in-process on a free loopback port and points CacheGlobal at it
static class StandIn
{
    public static readonly Credential Demo = new Credential { Username = "demo", Password = "demo" };

    // The Before connections come first; with Register, logs in and works in the first mandate
    public static async Task<WebApplication> StartAsync(bool Register, params ClientConnection[] Before)
    {
        // Port 0 lets the OS pick a free port; App.Urls holds the real one only after StartAsync.
        var App = Backend.Build(new[] { "--urls", "http://127.0.0.1:0" });
        await App.StartAsync();
        var Url = new Uri(App.Urls.First());
        Assert.True(Proxy.system.CacheGlobal.Init(Before.Append(new ClientConnection { Protocol = "http", Hostname = Url.Host, Port = Url.Port }).ToList()));
        if (Register)
        {
            Assert.True(await Server.LoginAsync(Demo));
            // Works in the first mandate the demo user has.
            Assert.True(await new Proxy.core.system.Session().RegisterMandateAsync((await new Proxy.core.system.Session().GetMandateAsync())[0].Id));
        }
        return App;
    }
}
