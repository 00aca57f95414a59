/*
 * Drives the Dox proxy end to end against a fresh Backend: upload, read-back, file replacement,
 * full-text search, index storage, the directory grid, PDF previews and e-mail. Each test starts
 * its own Backend with the first mandate registered, so every store starts empty. That is why the
 * asserted counts cover only that test's uploads.
 */
using com.galnotia.sw.model.local.morpheus;
using System.Text;
using Xunit;
using Directory = com.galnotia.sw.model.local.morpheus.Directory;
using Proxy = com.galnotia.sw.client.proxy.standard;

public class DoxTests
{
    [Fact]
    public async Task DocumentJob()
    {
        await using var App = await StandIn.StartAsync(true);
        var Proxy = new Proxy.local.morpheus.Dox("");
        var Directory = new Directory { Id = Guid.NewGuid() };
        Assert.True(await new Proxy.local.morpheus.Directory("").AddAsync(Directory));
        var Note = await Proxy.UploadFileAsync(Encoding.UTF8.GetBytes("Invoice for Galnotia"), "note.txt", new DoxInput { DirectoryId = Directory.Id });
        var Loose = await Proxy.UploadFileAsync(Encoding.UTF8.GetBytes("Loose page"), "loose.txt");
        // Loose is uploaded with no directory, so its DirectoryId stays Guid.Empty, and the grid
        // query for Directory.Id leaves it out.
        Assert.Equal((Directory.Id, Guid.Empty), (Note.DirectoryId, Loose.DirectoryId));
        Assert.Equal(2, (await Proxy.GetAllAsync()).Count);
        Assert.Equal("Invoice for Galnotia", Encoding.UTF8.GetString((await Proxy.GetFileOriginalByDoxIdAsync(Note.Id)).Data));
        // An unknown id makes FileOf answer 404, which the proxy reports as null.
        Assert.Null(await Proxy.GetFileOriginalByDoxIdAsync(Guid.NewGuid()));

        Assert.True(await Proxy.UpdateFileAsync(Encoding.UTF8.GetBytes("Receipt for Galnotia"), "receipt.txt", Note.Id));
        // The update replaces both the name and the bytes of an existing Dox; an unknown DoxId
        // gives 404 and false.
        Assert.False(await Proxy.UpdateFileAsync(Encoding.UTF8.GetBytes("Lost"), "lost.txt", Guid.NewGuid()));
        var Original = await Proxy.GetFileOriginalByDoxIdAsync(Note.Id);
        Assert.Equal(("receipt.txt", "Receipt for Galnotia"), (Original.FileName, Encoding.UTF8.GetString(Original.Data)));

        // Search matches every term case-insensitively against the file name, a newline and the
        // bytes read as UTF-8. After its update Note holds both terms, while receipt together with
        // loose fits no single Dox.
        Assert.Equal(new[] { Note.Id }, (await Proxy.SearchFilesFullTextAsync(new List<string> { "RECEIPT", "galnotia" })).Select(x => x.Id));
        // LOOSE.txt matches only through the file name loose.txt, since the content is Loose page.
        Assert.Equal(new[] { Loose.Id }, (await Proxy.SearchFilesGridFullTextAsync(new List<string> { "LOOSE.txt" })).Select(x => x.Id));
        Assert.Empty(await Proxy.SearchFilesFullTextAsync(new List<string> { "receipt", "loose" }));

        var DoxIndex = new DoxIndex { Id = Guid.NewGuid(), DoxId = Note.Id, ItemIndexId = Guid.NewGuid(), Value = "4711" };
        Assert.True(await Proxy.UpdateRangeIndexsAsync(new DoxsIndexs { DoxIndexs = new List<DoxIndex> { DoxIndex } }));
        // The grid keeps only the indexes whose DoxId belongs to a Dox in that directory, so the
        // index stored for Note comes back with it.
        var Grid = await Proxy.GetGridByDirectoryIdAsync(Directory.Id);
        Assert.Equal(new[] { Note.Id }, Grid.Doxs.Select(x => x.Id));
        Assert.Equal("4711", Assert.Single(Grid.DoxIndexs).Value);
        // The index is also reachable through the generic DoxIndex proxy, because both routes use
        // the same per-mandate DoxIndex store.
        Assert.Equal("4711", (await new Proxy.local.morpheus.DoxIndex("").GetByIdAsync(DoxIndex.Id)).Value);
    }

    [Fact]
    public async Task PreviewsAndEmail()
    {
        await using var App = await StandIn.StartAsync(true);
        var Proxy = new Proxy.local.morpheus.Dox("");
        var Pdf = await Proxy.UploadFileAsync(Encoding.ASCII.GetBytes("%PDF-1.4 report"), "report.pdf");
        var Text = await Proxy.UploadFileAsync(Encoding.ASCII.GetBytes("plain"), "plain.txt");
        // The bytes start with %PDF, so FileOf returns the original itself as the preview, once
        // raw and once as base64.
        Assert.Equal("%PDF-1.4 report", Encoding.ASCII.GetString((await Proxy.GetFilePreviewPdfByDoxIdAsync(Pdf.Id)).Data));
        Assert.Equal("%PDF-1.4 report", Encoding.ASCII.GetString(Convert.FromBase64String((await Proxy.GetFilePreview64PdfByDoxIdAsync(Pdf.Id)).Data64)));
        // A file not starting with %PDF has no preview: FileOf answers 404 and the proxy gives
        // null.
        Assert.Null(await Proxy.GetFilePreviewPdfByDoxIdAsync(Text.Id));
        Assert.Null(await Proxy.GetFilePreview64PdfByDoxIdAsync(Text.Id));

        Assert.True(await Proxy.EmailFilesAsync(new DoxEmail { To = "office@example.org", DoxIds = new List<Guid> { Pdf.Id, Text.Id } }));
        // One unknown DoxId makes the whole request fail with 404, even though the other id
        // exists.
        Assert.False(await Proxy.EmailFilesAsync(new DoxEmail { To = "office@example.org", DoxIds = new List<Guid> { Pdf.Id, Guid.NewGuid() } }));
    }
}
