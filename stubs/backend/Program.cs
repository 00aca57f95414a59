// Stand-in for the Galnotia "sw" back end, which can't be had here: a small working replacement that answers
// the client library's requests. Users come from users.json; sessions, each mandate's entities and the uploaded
// files are kept in memory. It renders nothing: a PDF original is its own preview, any other file has none.
// It sends no e-mail: one console line stands in for the mail server.
using com.galnotia.sw.model;
using com.galnotia.sw.model.client.system;
using com.galnotia.sw.model.core.system;
using com.galnotia.sw.model.local.hannibal;
using com.galnotia.sw.model.local.morpheus;
using Microsoft.AspNetCore.Http.Features;
using System.Collections.Concurrent;
using System.Linq.Dynamic.Core;
using System.Text;
using System.Text.Json;
using Directory = com.galnotia.sw.model.local.morpheus.Directory;
using Expression = com.galnotia.sw.model.core.data.Expression;

Backend.Build(args).Run();

public class User
{
    public string Username { get; set; }
    public string Password { get; set; }
    public List<Mandate> Mandates { get; set; }
}

public class Login
{
    public User User { get; set; }
    public Guid MandateId { get; set; }
}

public class Backend
{
    readonly List<User> Users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")));
    readonly ConcurrentDictionary<Guid, Login> Sessions = new();
    readonly ConcurrentDictionary<(Guid, Type), object> Data = new();
    readonly ConcurrentDictionary<Guid, byte[]> Files = new();

    public static WebApplication Build(string[] Args)
    {
        var Builder = WebApplication.CreateBuilder(Args);
        Builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var App = Builder.Build();
        var Backend = new Backend();
        Backend.MapSession(App.MapGroup("/sw/core/system/session"));
        Backend.MapEntity<ItemIndex>(App, "/sw/core/system/itemindex");
        Backend.MapEntity<Language>(App, "/sw/core/system/language");
        Backend.MapEntity<Report>(App, "/sw/local/hannibal/report");
        Backend.MapEntity<Directory>(App, "/sw/local/morpheus/directory");
        Backend.MapEntity<Dox>(App, "/sw/local/morpheus/dox");
        Backend.MapEntity<DoxAttribute>(App, "/sw/local/morpheus/doxattribute");
        Backend.MapEntity<DoxIndex>(App, "/sw/local/morpheus/doxindex");
        Backend.MapEntity<DoxQueued>(App, "/sw/local/morpheus/doxqueued");
        Backend.MapEntity<DoxType>(App, "/sw/local/morpheus/doxtype");
        Backend.MapDox(App.MapGroup("/{SessionId:guid}/sw/local/morpheus/dox"));
        return App;
    }

    void MapSession(RouteGroupBuilder Group)
    {
        Group.MapPost("login", (Credential Credential) =>
        {
            var User = Users.FirstOrDefault(x => x.Username == Credential.Username && x.Password == Credential.Password);
            if (User == null) return Results.Unauthorized();
            var SessionId = Guid.NewGuid();
            Sessions[SessionId] = new Login { User = User };
            return Results.Ok(SessionId);
        });
        Group.MapGet("ping/{Token:guid}", (Guid Token) => Sessions.ContainsKey(Token) ? Results.Ok() : Results.Unauthorized());
        Group.MapPost("logout/{SessionId:guid}", (Guid SessionId) => Sessions.TryRemove(SessionId, out _) ? Results.Ok() : Results.Unauthorized());
        Group.MapGet("changepassword/{SessionId:guid}/{PasswordCurrent}/{PasswordNew}", (Guid SessionId, HttpContext Context) =>
        {
            // The route values keep %2F escaped: the passwords are unescaped from the raw path
            var Passwords = Context.Features.Get<IHttpRequestFeature>().RawTarget.Split('/').TakeLast(2).Select(Uri.UnescapeDataString).ToArray();
            var (PasswordCurrent, PasswordNew) = (Passwords[0], Passwords[1]);
            if (!Sessions.TryGetValue(SessionId, out var Login) || Login.User.Password != PasswordCurrent) return Results.Unauthorized();
            Login.User.Password = PasswordNew;
            return Results.Ok();
        });
        Group.MapPost("get/mandate/{SessionId:guid}", (Guid SessionId) => Sessions.TryGetValue(SessionId, out var Login) ? Results.Ok(Login.User.Mandates) : Results.Unauthorized());
        Group.MapGet("register/mandate/{SessionId:guid}/{MandateId:guid}", (Guid SessionId, Guid MandateId) =>
        {
            if (!Sessions.TryGetValue(SessionId, out var Login) || !Login.User.Mandates.Any(x => x.Id == MandateId)) return Results.Unauthorized();
            Login.MandateId = MandateId;
            return Results.Ok();
        });
    }

    // Runs Handle on the store of T of the mandate that the session works in; 401 when there is none
    IResult Answer<T>(Guid SessionId, Func<Dictionary<Guid, T>, IResult> Handle)
    {
        if (!Sessions.TryGetValue(SessionId, out var Login) || Login.MandateId == Guid.Empty) return Results.Unauthorized();
        var Store = (Dictionary<Guid, T>)Data.GetOrAdd((Login.MandateId, typeof(T)), _ => new Dictionary<Guid, T>());
        lock (Store) return Handle(Store);
    }

    void MapEntity<T>(WebApplication App, string AppUrl) where T : BaseClass
    {
        var Group = App.MapGroup("/{SessionId:guid}" + AppUrl);
        Func<Dictionary<Guid, T>, Expression, List<T>> Where = (Store, Expression) => Store.Values.AsQueryable().Where(Expression.Where).ToList();
        Func<Dictionary<Guid, T>, IEnumerable<T>, IResult> Add = (Store, Entitys) =>
        {
            if (Entitys.Any(x => Store.ContainsKey(x.Id))) return Results.Conflict();
            foreach (var Entity in Entitys) Store[Entity.Id] = Entity;
            return Results.Ok();
        };
        Func<Dictionary<Guid, T>, IEnumerable<T>, IResult> Update = (Store, Entitys) =>
        {
            if (Entitys.Any(x => !Store.ContainsKey(x.Id))) return Results.NotFound();
            foreach (var Entity in Entitys) Store[Entity.Id] = Entity;
            return Results.Ok();
        };
        Func<Dictionary<Guid, T>, IEnumerable<T>, IResult> Remove = (Store, Entitys) =>
        {
            foreach (var Entity in Entitys) Store.Remove(Entity.Id);
            return Results.Ok();
        };
        Group.MapGet("get/id/{Id:guid}", (Guid SessionId, Guid Id) => Answer<T>(SessionId, Store => Store.TryGetValue(Id, out var Entity) ? Results.Ok(Entity) : Results.NotFound()));
        Group.MapGet("get/all", (Guid SessionId) => Answer<T>(SessionId, Store => Results.Ok(Store.Values.ToList())));
        Group.MapPost("get/expression", (Guid SessionId, Expression Expression) => Answer<T>(SessionId, Store => Results.Ok(Where(Store, Expression))));
        Group.MapPost("get/one/expression", (Guid SessionId, Expression Expression) => Answer<T>(SessionId, Store => Where(Store, Expression).FirstOrDefault() is T Entity ? Results.Ok(Entity) : Results.NotFound()));
        Group.MapPost("get/query/expression", (Guid SessionId, Expression Expression) => Answer<T>(SessionId, Store => Results.Ok(Where(Store, Expression))));
        Group.MapPost("add", (Guid SessionId, T Entity) => Answer<T>(SessionId, Store => Add(Store, [Entity])));
        Group.MapPost("add/range", (Guid SessionId, List<T> Entitys) => Answer<T>(SessionId, Store => Add(Store, Entitys)));
        Group.MapPost("update", (Guid SessionId, T Entity) => Answer<T>(SessionId, Store => Update(Store, [Entity])));
        Group.MapPost("update/range", (Guid SessionId, List<T> Entitys) => Answer<T>(SessionId, Store => Update(Store, Entitys)));
        Group.MapPost("remove/id/{Id:guid}", (Guid SessionId, Guid Id) => Answer<T>(SessionId, Store => Store.Remove(Id) ? Results.Ok() : Results.NotFound()));
        Group.MapPost("remove/expression", (Guid SessionId, Expression Expression) => Answer<T>(SessionId, Store => Remove(Store, Where(Store, Expression))));
        Group.MapPost("remove/range", (Guid SessionId, List<T> Entitys) => Answer<T>(SessionId, Store => Remove(Store, Entitys)));
        Group.MapPost("remove/all", (Guid SessionId) => Answer<T>(SessionId, Store => Remove(Store, Store.Values.ToList())));
    }

    void MapDox(RouteGroupBuilder Group)
    {
        Group.MapPost("upload/file", async (Guid SessionId, HttpRequest Request) =>
        {
            var Form = await Request.ReadFormAsync();
            var DoxInput = Form.ContainsKey("DoxInput") ? JsonSerializer.Deserialize<DoxInput>(Form["DoxInput"].ToString()) : new DoxInput();
            var Dox = new Dox { Id = Guid.NewGuid(), DirectoryId = DoxInput.DirectoryId, FileName = Form["FileName"] };
            var Data = await ReadAsync(Form.Files["File"]);
            return Answer<Dox>(SessionId, Store =>
            {
                Store[Dox.Id] = Dox;
                Files[Dox.Id] = Data;
                return Results.Ok(Dox);
            });
        });
        Group.MapPost("update/file/{DoxId:guid}", async (Guid SessionId, Guid DoxId, HttpRequest Request) =>
        {
            var Form = await Request.ReadFormAsync();
            var Data = await ReadAsync(Form.Files["File"]);
            return Answer<Dox>(SessionId, Store =>
            {
                if (!Store.TryGetValue(DoxId, out var Dox)) return Results.NotFound();
                Dox.FileName = Form["FileName"];
                Files[DoxId] = Data;
                return Results.Ok();
            });
        });
        Group.MapGet("get/grid/{DirectoryId:guid}", (Guid SessionId, Guid DirectoryId) => Answer<DoxIndex>(SessionId, DoxIndexs => Answer<Dox>(SessionId, Store =>
        {
            var Doxs = Store.Values.Where(x => x.DirectoryId == DirectoryId).ToList();
            return Results.Ok(new DoxViewGrid { Doxs = Doxs, DoxIndexs = DoxIndexs.Values.Where(x => Doxs.Any(y => y.Id == x.DoxId)).ToList() });
        })));
        Group.MapGet("get/file/original/{DoxId:guid}", (Guid SessionId, Guid DoxId) => FileOf(SessionId, DoxId, false, false));
        Group.MapGet("get/file/preview/pdf/{DoxId:guid}", (Guid SessionId, Guid DoxId) => FileOf(SessionId, DoxId, true, false));
        Group.MapGet("get/file/preview64/pdf/{DoxId:guid}", (Guid SessionId, Guid DoxId) => FileOf(SessionId, DoxId, true, true));
        IResult Search(Guid SessionId, List<string> FullTexts) => Answer<Dox>(SessionId, Store => Results.Ok(Store.Values.Where(x =>
            FullTexts.All(y => (x.FileName + "\n" + Encoding.UTF8.GetString(Files.GetValueOrDefault(x.Id, []))).Contains(y, StringComparison.OrdinalIgnoreCase))).ToList()));
        Group.MapPost("search/files/fulltexts", Search);
        Group.MapPost("search/files/grid/fulltexts", Search);
        Group.MapPost("update/range/indexs", (Guid SessionId, DoxsIndexs DoxsIndexs) => Answer<DoxIndex>(SessionId, Store =>
        {
            foreach (var DoxIndex in DoxsIndexs.DoxIndexs) Store[DoxIndex.Id] = DoxIndex;
            return Results.Ok();
        }));
        Group.MapPost("email/files", (Guid SessionId, DoxEmail DoxEmail) => Answer<Dox>(SessionId, Store =>
        {
            if (!DoxEmail.DoxIds.All(Store.ContainsKey)) return Results.NotFound();
            Console.WriteLine($"E-mail to {DoxEmail.To}: {string.Join(", ", DoxEmail.DoxIds.Select(x => Store[x].FileName))}");
            return Results.Ok();
        }));
    }

    // The file of a Dox; a preview is only had for a PDF original, which is its own preview (in Data64 as base64)
    IResult FileOf(Guid SessionId, Guid DoxId, bool Preview, bool Base64)
    {
        return Answer<Dox>(SessionId, Store =>
        {
            var Data = Files.GetValueOrDefault(DoxId, []);
            if (!Store.TryGetValue(DoxId, out var Dox) || Preview && !Data.AsSpan().StartsWith("%PDF"u8)) return Results.NotFound();
            return Results.Ok(Base64 ? new DoxFile { FileName = Dox.FileName, Data64 = Convert.ToBase64String(Data) } : new DoxFile { FileName = Dox.FileName, Data = Data });
        });
    }

    static async Task<byte[]> ReadAsync(IFormFile File)
    {
        using var Stream = new MemoryStream();
        await File.CopyToAsync(Stream);
        return Stream.ToArray();
    }
}
