/*
 * Tests the client configuration and the connection string parser without any server. The file
 * test deletes the configuration file and expects CacheGlobal.Init to fail. It then writes the
 * default file and expects Init to succeed and yield the two default connections, in that order.
 */
using com.galnotia.sw.client.proxy.standard;
using com.galnotia.sw.client.proxy.standard.data;
using com.galnotia.sw.client.proxy.standard.system;
using Xunit;

// CacheGlobal is one static cache: the tests run one after another
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConfigTests
{
    [Fact]
    public async Task ConfigFileIsWrittenAndReadBack()
    {
        File.Delete("com.galnotia.sw.client.proxy.standard.ajson");
        // Init gives false while the file is missing, so its later true shows that the written
        // default file is what it reads.
        Assert.False(CacheGlobal.Init());

        Assert.True(await Server.ConfigFileCreateDefaultAsync());
        Assert.True(CacheGlobal.Init());
        Assert.Equal(new[] { "https://localhost:443", "http://localhost:80" }, CacheGlobal.Get().ClientConnections.Select(x => $"{x.Protocol}://{x.Hostname}:{x.Port}"));
    }

    [Fact]
    public void ConnectionStringParserGetsValueOrEmpty()
    {
        Assert.Equal("sw", ConnectionStringParser.GetValue("Server=localhost;Database=sw", "Database"));
        // A missing key and an empty connection string both give an empty string, not null.
        Assert.Equal("", ConnectionStringParser.GetValue("Server=localhost", "Database"));
        Assert.Equal("", ConnectionStringParser.GetValue("", "Database"));
    }
}
