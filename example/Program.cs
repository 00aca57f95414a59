// Example: logs in to the back end named in the config file, stores a directory, uploads a text file into it,
// and prints the directory's grid and a full-text search. Usage: dotnet run --project example -- USER PASSWORD
using com.galnotia.sw.client.proxy.standard;
using com.galnotia.sw.model.client.system;
using com.galnotia.sw.model.local.morpheus;
using System.Text;
using Directory = com.galnotia.sw.model.local.morpheus.Directory;
using Proxy = com.galnotia.sw.client.proxy.standard;

if (args.Length < 2)
{
    Console.WriteLine("Usage: dotnet run --project example -- USER PASSWORD");
    return 2;
}
// The default config file is written only when it is missing, so an existing one is kept; if
// writing it fails the program stops with exit code 1.
if (!File.Exists("com.galnotia.sw.client.proxy.standard.ajson"))
{
    if (!await Server.ConfigFileCreateDefaultAsync()) return Fail("Writing the default config file");
    Console.WriteLine("Wrote the default config file com.galnotia.sw.client.proxy.standard.ajson");
}
// Init has to succeed before LoginAsync is called, because the program stops here otherwise and
// never tries to log in.
if (!Proxy.system.CacheGlobal.Init()) return Fail("Reading the config file");
if (!await Server.LoginAsync(new Credential { Username = args[0], Password = args[1] })) return Fail("Logging in");
Console.WriteLine($"Logged in as {args[0]}, session {Server.Session.Id}");

// The mandates are listed through this Session proxy, and the first one is registered before any
// directory or upload call is made.
var Session = new Proxy.core.system.Session();
var Mandates = await Session.GetMandateAsync();
// A null or empty list stops the program here, because Mandates[0] is read below.
if (Mandates == null || Mandates.Count == 0) return Fail("Listing the mandates");
foreach (var Mandate in Mandates) Console.WriteLine($"Mandate: {Mandate.Name} ({Mandate.Id})");
if (!await Session.RegisterMandateAsync(Mandates[0].Id)) return Fail("Registering the mandate");
Console.WriteLine($"Working in mandate {Mandates[0].Name}");

// The Guid is created on the client, so the same Id can be passed to DoxInput.DirectoryId and to
// the grid lookup after it is stored.
var Directory = new Directory { Id = Guid.NewGuid() };
if (!await new Proxy.local.morpheus.Directory(string.Empty).AddAsync(Directory)) return Fail("Storing the directory");
var Dox = new Proxy.local.morpheus.Dox(string.Empty);
var Uploaded = await Dox.UploadFileAsync(Encoding.UTF8.GetBytes("Hello from the Galnotia example"), "hello.txt", new DoxInput { DirectoryId = Directory.Id });
if (Uploaded == null) return Fail("Uploading hello.txt");
Console.WriteLine($"Uploaded {Uploaded.FileName} ({Uploaded.Id}) into directory {Directory.Id}");

var Grid = await Dox.GetGridByDirectoryIdAsync(Directory.Id);
if (Grid == null) return Fail("Reading the grid");
// Each file shows how many DoxIndex rows carry its Id; for example, two rows whose DoxId matches
// the file print "2 index values".
foreach (var Item in Grid.Doxs) Console.WriteLine($"Grid: {Item.FileName} ({Item.Id}), {Grid.DoxIndexs.Count(x => x.DoxId == Item.Id)} index values");
var Found = await Dox.SearchFilesFullTextAsync(new List<string> { "galnotia" });
if (Found == null) return Fail("Searching the full text");
Console.WriteLine($"Full-text search for \"galnotia\": {string.Join(", ", Found.Select(x => x.FileName))}");
return 0;

// Every failed step returns exit code 1, which keeps it apart from the usage exit code 2 and the
// success code 0.
static int Fail(string Step)
{
    Console.WriteLine($"{Step} failed; stopped.");
    return 1;
}
