/*
 * Walks the session routes through login, ping, mandate listing and registration, password change
 * and logout. It then checks that calls fall through a connection that fails to the next one in
 * the list.
 */
using com.galnotia.sw.client.proxy.standard;
using com.galnotia.sw.model.client.system;
using Xunit;
using Proxy = com.galnotia.sw.client.proxy.standard;

public class SessionTests
{
    [Fact]
    public async Task SessionJob()
    {
        await using var App = await StandIn.StartAsync(false);
        var Session = new Proxy.core.system.Session();
        Assert.False(await Server.LoginAsync(new Credential { Username = "demo", Password = "wrong" }));
        // A wrong password gives 401 and leaves Server.Session unauthenticated.
        Assert.False(Server.Session.IsAuthenticated);

        Assert.True(await Server.LoginAsync(StandIn.Demo));
        Assert.True(Server.Session.IsAuthenticated);
        Assert.True(await Session.PingAsync(Server.Session.Id));

        var Mandates = await Session.GetMandateAsync();
        Assert.Equal(2, Mandates.Count);
        Assert.False(await Session.RegisterMandateAsync(Guid.NewGuid()));
        Assert.True(await Session.RegisterMandateAsync(Mandates[1].Id));

        Assert.False(await Session.ChangePasswordAsync("wrong", "secret"));
        // The new password holds a slash, spaces, # and ?, which must survive the URL path. The
        // Backend reads it unescaped from the raw target.
        Assert.True(await Session.ChangePasswordAsync("demo", "se/cret #1?"));

        var SessionId = Server.Session.Id;
        Assert.True(await Session.LogoutAsync());
        Assert.False(await Session.PingAsync(SessionId));
        // The password change altered the shared User, so after logout the old password is refused
        // and only the new one logs in.
        Assert.False(await Server.LoginAsync(StandIn.Demo));
        Assert.True(await Server.LoginAsync(new Credential { Username = "demo", Password = "se/cret #1?" }));
    }

    [Fact]
    public async Task CallsGoOnToTheNextConnection()
    {
        // A connection to port 1 is listed ahead of the Backend's; calls are expected to reach the
        // Backend through the next connection.
        await using var App = await StandIn.StartAsync(false, new ClientConnection { Protocol = "http", Hostname = "localhost", Port = 1 });
        Assert.True(await Server.LoginAsync(StandIn.Demo));
        Assert.True(await new Proxy.core.system.Session().PingAsync(Server.Session.Id));
    }
}
