/*
 * Tests the data sources that DataSourceFactory.Default picks from a location. These cover plain
 * files with locking and transactional writes, folders keyed by file name, gzip and zip archives,
 * memory, null and HTTP sources, and locations holding $ variables. Each test works in its own
 * temporary folder, which Dispose deletes after resetting the data-source variables.
 */
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;

using dormeTix.Core.Configurations;
using dormeTix.Core.Exceptions;
using dormeTix.Core.IO;
using dormeTix.Core.IO.DataSources;
using dormeTix.Core.Transactions;

using Xunit;

namespace dormeTix.Core.Tests;

public class DataSourceTests : IDisposable
{
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

    public void Dispose()
    {
        DataSourceVariables.LoadConfiguration(null);
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// With no type name the factory chooses by location. The asserts below expect DataSource for a
    /// plain file, GZipDataSource for .gz, ZipDataSource for .zip and HttpDataSource for an http
    /// URL.
    /// </summary>
    private static IDataSource Create(string location, string? typeName = null) => DataSourceFactory.Default.Create(typeName!, location);

    private static string Read(IDataSource source, object? key = null)
    {
        using var resource = source.GetInputStream(key)!;
        return new StreamReader(resource.Stream).ReadToEnd();
    }

    private static void Write(IDataSource source, string text, object? key = null)
    {
        using var resource = source.GetOutputStream(key)!;
        var bytes = Encoding.UTF8.GetBytes(text);
        resource.Stream.Write(bytes, 0, bytes.Length);
    }

    [Fact]
    public void FileSourceCommitsRollsBackAndLocks()
    {
        var file = Path.Combine(dir, "data.txt");
        File.WriteAllText(file, "old");
        var source = Create(file);
        var second = Create(file);
        Assert.IsType<DataSource>(source);

        // A second source on the same file cannot take the lock while the first one holds it.
        Assert.True(source.Lock());
        Assert.False(second.Lock());
        source.BeginTransaction();
        Write(source, "new");
        source.CommitTransaction();
        Assert.Equal("new", Read(source));
        // A transaction rolled back leaves the committed data, and no temp or backup files.
        source.BeginTransaction();
        Write(source, "newer");
        source.RollbackTransaction();
        Assert.Equal("new", Read(source));
        // A commit that stops half way (original deleted, move failed) is undone from the backup.
        source.BeginTransaction();
        Write(source, "lost");
        // Deleting the pending .tmp file makes the commit fail part way.
        File.Delete(file + ".tmp");
        Assert.Throws<FileNotFoundException>(() => source.CommitTransaction());
        source.RollbackTransaction();
        Assert.Equal("new", Read(source));
        // Only the data file and its lock file remain after the rolled-back transaction and the
        // failed commit.
        Assert.Equal(new[] { "data.txt", "data.txt.lock" }, Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(s => s));

        // Disposing closes the source and its lock file goes away.
        ((IDisposable)source).Dispose();
        Assert.False(File.Exists(file + ".lock"));
        // With the lock file gone, the second source can now lock.
        Assert.True(second.Lock());
        second.Close();
    }

    [Fact]
    public void FolderSourceRollbackRemovesNewKeyOfHalfDoneCommit()
    {
        var beta = Path.Combine(dir, "beta.txt");
        File.WriteAllText(beta, "old");
        var source = Create(dir);
        // Each key is locked before it is written; eta.txt is a new file, while beta.txt replaces
        // an existing one.
        source.BeginTransaction(new BackupFolderTransactionSetting());
        foreach (var key in new[] { "eta.txt", "beta.txt" })
        {
            Assert.True(source.Lock(key));
            Write(source, "new", key);
        }
        // eta.txt is moved in place before beta.txt's move fails.
        File.Delete(beta + ".tmp");
        Assert.Throws<FileNotFoundException>(() => source.CommitTransaction());
        source.RollbackTransaction();
        source.Close();
        // The rollback removes eta.txt, which the commit had already moved into place, and keeps
        // beta.txt's old text.
        Assert.Equal(new[] { "beta.txt" }, Directory.GetFileSystemEntries(dir).Select(Path.GetFileName));
        Assert.Equal("old", File.ReadAllText(beta));
    }

    [Fact]
    public void GZipAndZipSourcesRead()
    {
        var gz = Path.Combine(dir, "a.txt.gz");
        using (var stream = new GZipStream(File.Create(gz), CompressionMode.Compress))
        {
            // The count 6 is the byte length of "zipped".
            stream.Write(Encoding.UTF8.GetBytes("zipped"), 0, 6);
        }
        var gzSource = Create(gz);
        Assert.IsType<GZipDataSource>(gzSource);
        Assert.Equal("zipped", Read(gzSource));
        gzSource.Close();

        var zip = Path.Combine(dir, "a.zip");
        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            foreach (var name in new[] { "x.txt", "y.txt" })
            {
                using var writer = new StreamWriter(archive.CreateEntry(name).Open());
                writer.Write("entry " + name);
            }
        }
        var zipSource = Create(zip);
        Assert.IsType<ZipDataSource>(zipSource);
        Assert.Equal("entry y.txt", Read(zipSource, "y.txt"));
        // Without a key the first entry, x.txt, is read; a missing entry throws
        // FileNotFoundException.
        Assert.Equal("entry x.txt", Read(zipSource));
        Assert.Throws<FileNotFoundException>(() => Read(zipSource, "z.txt"));
        zipSource.Close();
    }

    [Fact]
    public void MemoryNullAndNamedSources()
    {
        // An empty location with an explicit type name builds the memory source.
        var memory = Create("", typeof(MemoryDataSource).FullName);
        foreach (var key in new object?[] { null, 1 })
        {
            // Before the key is locked, GetOutputStream gives null.
            Assert.Null(memory.GetOutputStream(key));
            Assert.True(memory.Lock(key));
            memory.BeginTransaction();
            Write(memory, "m" + key, key);
            memory.CommitTransaction();
            // This write comes after the commit and the rollback discards it, so the reads below
            // see only the committed text.
            Write(memory, "dropped", key);
            memory.RollbackTransaction();
        }
        Assert.Equal("m", Read(memory));
        // Keys are compared by their text.
        Assert.Equal("m1", Read(memory, "1"));

        var nullSource = Create("", typeof(NullDataSource).FullName);
        Assert.Throws<NotSupportedException>(() => nullSource.GetInputStream());

        // A NamedDataManager holds byte arrays by name and its stream factory opens them; an
        // unknown name throws FileNotFoundException.
        var named = new NamedDataManager();
        named.Add("a", Encoding.UTF8.GetBytes("named"));
        var factory = new NamedDataStreamFactory(named);
        Assert.Equal("named", new StreamReader(factory.Create("a", FileMode.Open, FileAccess.Read)).ReadToEnd());
        Assert.Throws<FileNotFoundException>(() => factory.Create("b", FileMode.Open, FileAccess.Read));
    }

    [Fact]
    public void HttpSourceReadsFromServer()
    {
        // Binding port 0 and then stopping yields a free port for the HTTP listener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var server = Task.Run(() =>
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                // The server answers 200 with "served" only for /d/a.txt, so location .../d and
                // key a.txt join into that path. Any other path gets 404.
                var found = context.Request.Url.AbsolutePath == "/d/a.txt";
                context.Response.StatusCode = found ? 200 : 404;
                var body = Encoding.UTF8.GetBytes(found ? "served" : "none");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });

        var source = Create($"http://127.0.0.1:{port}/d");
        Assert.IsType<HttpDataSource>(source);
        Assert.Equal("served", Read(source, "a.txt"));
        // The 404 reaches the caller as an UnretryableException.
        Assert.Throws<UnretryableException>(() => Read(source, "b.txt"));
        listener.Stop();
    }

    [Fact]
    public void VariablesInLocation()
    {
        File.WriteAllText(Path.Combine(dir, "v.txt"), "variable");
        var section = ConfigurationSectionBase.LoadFromString<VariableConfigurationSection>(
            $@"<variables><scope id=""s""><variable name=""DATA"" value=""{dir}"" /></scope></variables>", "variables");
        // With the scope loaded, "$DATA/v.txt" resolves to the file in the test folder, and a name
        // missing from the scope throws FormatException.
        DataSourceVariables.LoadConfiguration(section.GetScope("s"));

        var source = Create("$DATA/v.txt");
        Assert.Equal("variable", Read(source));
        source.Close();
        Assert.Throws<FormatException>(() => Create("$UNDEFINED/v.txt"));
    }
}
