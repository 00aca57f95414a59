/*
 * Exercises the generic entity routes of BaseProxy with both string predicates and lambdas, each
 * against a fresh Backend. It then checks that every mapped entity type can be added and read
 * back. The last test shows that calls are refused until a mandate is registered, and that each
 * mandate keeps its own data.
 */
using com.galnotia.sw.client.proxy.standard;
using com.galnotia.sw.model;
using com.galnotia.sw.model.core.data;
using com.galnotia.sw.model.local.morpheus;
using Xunit;
using Directory = com.galnotia.sw.model.local.morpheus.Directory;
using Proxy = com.galnotia.sw.client.proxy.standard;

public class EntityTests
{
    [Fact]
    public async Task CrudJob()
    {
        await using var App = await StandIn.StartAsync(true);
        var Proxy = new Proxy.local.morpheus.Dox("");
        var Alpha = new Dox { Id = Guid.NewGuid(), FileName = "alpha.txt" };
        var Beta = new Dox { Id = Guid.NewGuid(), FileName = "beta.txt" };
        var Gamma = new Dox { Id = Guid.NewGuid(), FileName = "gamma.txt" };
        Assert.True(await Proxy.AddAsync(Alpha));
        Assert.True(await Proxy.AddRangeAsync(new List<Dox> { Beta, Gamma }));

        Assert.Equal("alpha.txt", (await Proxy.GetByIdAsync(Alpha.Id)).FileName);
        Assert.Equal(3, (await Proxy.GetAllAsync()).Count);
        // Only beta.txt contains et; alpha.txt and gamma.txt do not.
        Assert.Equal(new[] { Beta.Id }, (await Proxy.GetAsync(new Expression { Where = "FileName.Contains(\"et\")" })).Select(x => x.Id));
        // All three names end in .txt, and the arguments 2, 2 leave only the third one, Gamma.
        Assert.Equal(new[] { Gamma.Id }, (await Proxy.GetAsync(x => x.FileName.EndsWith(".txt"), 2, 2)).Select(x => x.Id));
        Assert.Equal(Gamma.Id, (await Proxy.GetOneAsync(new Expression { Where = "FileName == \"gamma.txt\"" })).Id);
        Assert.Equal(Gamma.Id, (await Proxy.GetOneAsync(x => x.FileName == "gamma.txt")).Id);
        // GetQueryAsync gives an untyped result that is cast to IEnumerable<object> to count it;
        // only gamma.txt contains m.
        Assert.Single((IEnumerable<object>)await Proxy.GetQueryAsync(new Expression { Where = "FileName.Contains(\"m\")" }));
        Assert.Single((IEnumerable<object>)await Proxy.GetQueryAsync(x => x.FileName.Contains("m")));

        Alpha.FileName = "alpha2.txt";
        Beta.FileName = "beta2.txt";
        Gamma.FileName = "gamma2.txt";
        // Update replaces the stored entity whole under its Id; an Id not in the store would give
        // 404.
        Assert.True(await Proxy.UpdateAsync(Alpha));
        Assert.True(await Proxy.UpdateRangeAsync(new List<Dox> { Beta, Gamma }));
        Assert.Equal(new[] { "alpha2.txt", "beta2.txt", "gamma2.txt" }, (await Proxy.GetAllAsync()).Select(x => x.FileName));

        Assert.True(await Proxy.RemoveByIdAsync(Alpha.Id));
        Assert.True(await Proxy.RemoveAsync(new Expression { Where = "FileName == \"beta2.txt\"" }));
        Assert.Equal(new[] { Gamma.Id }, (await Proxy.GetAllAsync()).Select(x => x.Id));
        // Adding Alpha and Beta again succeeds only because their Ids were freed; a present Id
        // makes add answer 409 Conflict.
        Assert.True(await Proxy.AddRangeAsync(new List<Dox> { Alpha, Beta }));
        Assert.True(await Proxy.RemoveAsync(x => x.FileName == "alpha2.txt"));
        Assert.True(await Proxy.RemoveRangeAsync(new List<Dox> { Beta }));
        Assert.Equal(new[] { Gamma.Id }, (await Proxy.GetAllAsync()).Select(x => x.Id));
        // remove/all copies the values with ToList before removing them, so the store is not
        // changed while it is being enumerated.
        Assert.True(await Proxy.RemoveAllAsync());
        Assert.Empty(await Proxy.GetAllAsync());
    }

    [Fact]
    public async Task EachProxyStoresAndReadsBack()
    {
        await using var App = await StandIn.StartAsync(true);
        await StoresAndReadsBack(new Proxy.core.system.ItemIndex(""));
        await StoresAndReadsBack(new Proxy.core.system.Language(""));
        await StoresAndReadsBack(new Proxy.local.hannibal.Report(""));
        await StoresAndReadsBack(new Proxy.local.morpheus.Directory(""));
        await StoresAndReadsBack(new Proxy.local.morpheus.Dox(""));
        await StoresAndReadsBack(new Proxy.local.morpheus.DoxAttribute(""));
        await StoresAndReadsBack(new Proxy.local.morpheus.DoxIndex(""));
        await StoresAndReadsBack(new Proxy.local.morpheus.DoxQueued(""));
        await StoresAndReadsBack(new Proxy.local.morpheus.DoxType(""));
    }

    /// <summary>
    /// Adds one fresh entity and reads it back by Id. The null-conditional turns a failed read into
    /// a failed Equal rather than a NullReferenceException.
    /// </summary>
    static async Task StoresAndReadsBack<T>(BaseProxy<T> Proxy) where T : BaseClass, new()
    {
        var Entity = new T { Id = Guid.NewGuid() };
        Assert.True(await Proxy.AddAsync(Entity));
        Assert.Equal(Entity.Id, (await Proxy.GetByIdAsync(Entity.Id))?.Id);
    }

    [Fact]
    public async Task UnknownIdsMandatesAndRegistrationAreRespected()
    {
        await using var App = await StandIn.StartAsync(false);
        var Session = new Proxy.core.system.Session();
        var Proxy = new Proxy.local.morpheus.Directory("");
        var Directory = new Directory { Id = Guid.NewGuid() };
        Assert.True(await Server.LoginAsync(StandIn.Demo));
        // Logged in but with no mandate registered, Answer returns 401, so add gives false and get
        // all gives null.
        Assert.False(await Proxy.AddAsync(Directory));
        Assert.Null(await Proxy.GetAllAsync());

        var Mandates = await Session.GetMandateAsync();
        Assert.True(await Session.RegisterMandateAsync(Mandates[0].Id));
        Assert.True(await Proxy.AddAsync(Directory));
        // A second add of the same Id is a Conflict. Unknown ids then give 404 for get, remove and
        // update.
        Assert.False(await Proxy.AddAsync(Directory));
        Assert.Null(await Proxy.GetByIdAsync(Guid.NewGuid()));
        Assert.False(await Proxy.RemoveByIdAsync(Guid.NewGuid()));
        Assert.False(await Proxy.UpdateAsync(new Directory { Id = Guid.NewGuid() }));

        Assert.True(await Session.RegisterMandateAsync(Mandates[1].Id));
        // The second mandate selects another store, keyed by mandate and type, so the Directory
        // added in the first is not found and the list is empty rather than null.
        Assert.Null(await Proxy.GetByIdAsync(Directory.Id));
        Assert.Empty(await Proxy.GetAllAsync());
    }
}
