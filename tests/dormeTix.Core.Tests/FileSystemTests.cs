/*
 * Tests the file-system helpers against a fresh temporary folder per test. The areas covered are
 * moves (with and without replacing, and across volumes), directory copies, hard links and
 * archives, and tree creation, enumeration and deletion. Also covered are temporary names,
 * relative paths and wildcards, commit-on-request output streams, binary records, CSV trimming,
 * retries on locked files and the mapping of error codes to exceptions. Error codes are checked
 * through the low 16 bits of HResult.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;

using dormeTix.Core.IO;
using Error = dormeTix.Core.Platforms.Error;
using dormeTix.Core.Utilities;

using Xunit;

namespace dormeTix.Core.Tests;

public class FileSystemTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "fs-" + Guid.NewGuid().ToString("N"));

    public FileSystemTests() => Directory.CreateDirectory(dir);

    public void Dispose() => Directory.Delete(dir, true);

    private string P(string name) => Path.Combine(dir, name);

    /// <summary>
    /// Creates any missing parent folders and returns the path, so one call both creates a file and
    /// names it.
    /// </summary>
    private static string Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>Counts the waits between tries (each reads Interval once).</summary>
    private class CountingRetrySettings : IRetrySettings
    {
        public int Count { get; set; }
        public int Timeout { get; set; } = 10000;
        public bool IsAborted { get; set; }
        public int Waits;
        public Action? OnWait;
        /// <summary>
        /// Each read counts a wait and runs OnWait before returning 1, so OnWait can change the
        /// file's state between tries.
        /// </summary>
        public int Interval { get { Waits++; OnWait?.Invoke(); return 1; } }
    }

    [Fact]
    public void MoveWithAndWithoutReplace()
    {
        var a = Write(P("a.txt"), "A");
        var b = Write(P("b.txt"), "B");
        // Moving onto an existing file without ReplaceExisting gives code 183, the same code that
        // WinIOError(183, ...) puts into an IOException at the end of this class.
        Assert.Equal(183, Assert.Throws<IOException>(() => FileSystem.Move(a, b)).HResult & 0xFFFF);
        FileSystem.Move(a, b, MoveFileFlags.ReplaceExisting);
        Assert.False(File.Exists(a));
        Assert.Equal("A", File.ReadAllText(b));
        FileSystem.Move(b, a, MoveFileFlags.ReplaceExisting | MoveFileFlags.NoVerifyCompletion);
        Assert.Equal("A", File.ReadAllText(a));
        Assert.Throws<FileNotFoundException>(() => FileSystem.Move(b, P("c.txt")));
        Directory.CreateDirectory(P("d"));
        // A file cannot replace a folder, even with ReplaceExisting.
        Assert.Throws<UnauthorizedAccessException>(() => FileSystem.Move(a, P("d"), MoveFileFlags.ReplaceExisting));
        FileSystem.Move(P("d"), P("e"));
        Assert.True(FileSystem.IsDirectory(P("e")));
    }

    [Fact]
    public void MoveFolderToAnotherVolumeFileByFile()
    {
        // /dev/shm is another file system: MoveFileEx refuses to copy a folder there, so Move
        // creates it and moves each file.
        Write(P("tree/sub/f.txt"), "F");
        Write(P("tree/g.txt"), "G");
        // Without /dev/shm the destination stays in the test folder, on the same volume.
        var dest = Path.Combine(Directory.Exists("/dev/shm") ? "/dev/shm" : dir, "fs-" + Guid.NewGuid().ToString("N"));
        try
        {
            FileSystem.Move(P("tree"), dest, MoveFileFlags.CopyAllowed);
            Assert.False(Directory.Exists(P("tree")));
            Assert.Equal("F", File.ReadAllText(Path.Combine(dest, "sub/f.txt")));
            Assert.Equal("G", File.ReadAllText(Path.Combine(dest, "g.txt")));
        }
        finally
        {
            if (Directory.Exists(dest))
                Directory.Delete(dest, true);
        }
    }

    [Fact]
    public void CopyDirectoryWithCopiesAndHardLinks()
    {
        var src = P("src");
        Write(P("src/a.txt"), "A");
        Write(P("src/sub/b.txt"), "B");
        Assert.True(FileSystem.CopyDirectory(src, P("copy")));
        Assert.Equal("B", File.ReadAllText(P("copy/sub/b.txt")));
        Assert.False(FileSystem.CopyDirectory(src, P("copy")));
        Assert.True(FileSystem.CopyDirectory(src, P("links"), CopyDirectoryFlags.CreateHardlink));
        File.AppendAllText(P("links/sub/b.txt"), "2");
        // The hard links share content with the source, so appending through one changes src. The
        // earlier plain copy is unchanged until OverWrite copies again.
        Assert.Equal("B2", File.ReadAllText(P("src/sub/b.txt")));
        Assert.Equal("B", File.ReadAllText(P("copy/sub/b.txt")));
        Assert.False(FileSystem.CopyDirectory(src, P("links"), CopyDirectoryFlags.CreateHardlink));
        Assert.True(FileSystem.CopyDirectory(src, P("copy"), CopyDirectoryFlags.OverWrite));
        Assert.Equal("B2", File.ReadAllText(P("copy/sub/b.txt")));
    }

    [Fact]
    public void ArchiveDirectory()
    {
        Write(P("src/sub/a.txt"), "A");
        Assert.True(FileSystem.ArchiveDirectory(P("src"), P("src.zip")));
        // Entry names begin with the source folder's own name.
        using (var zip = ZipFile.OpenRead(P("src.zip")))
            Assert.Contains(zip.Entries, e => e.FullName == "src/sub/a.txt");
        Assert.False(FileSystem.ArchiveDirectory(P("missing"), P("missing.zip")));
    }

    [Fact]
    public void CreateEnumerateAndDeleteDirectoryTree()
    {
        FileSystem.CreateDirectory(P("t/x/y"));
        Write(P("t/x/f.txt"), "F");
        var entries = FileSystemEntry.EnumerateFileSystemEntries(P("t")).Select(e => e.RelativePath).ToList();
        // The root itself is listed with an empty relative path and comes last. Each folder comes
        // after its contents, as "x/y" before "x" shows.
        Assert.Equal(new[] { "", "x", "x/f.txt", "x/y" }, entries.OrderBy(s => s, StringComparer.Ordinal));
        Assert.Equal("", entries.Last());
        Assert.True(entries.IndexOf("x") > entries.IndexOf("x/y"));

        // Creating an existing folder atomically throws with code 183.
        Assert.Equal(183, Assert.Throws<IOException>(() => FileSystem.CreateDirectoryAtomic(P("t"))).HResult & 0xFFFF);
        // RemoveFiles empties t/x of both its file and its sub-folder.
        Assert.True(new PathName(P("t/x")).RemoveFiles());
        Assert.Empty(Directory.GetFileSystemEntries(P("t/x")));
        FileSystem.DeleteDirectory(P("t"), true);
        Assert.False(FileSystem.Exists(P("t")));
        Assert.Throws<FileNotFoundException>(() => FileSystem.GetFileAttributes(P("t")));
        // A missing path gives FileNotFoundException, while a path under a missing folder gives
        // DirectoryNotFoundException.
        Assert.Throws<DirectoryNotFoundException>(() => FileSystem.GetFileAttributes(P("t/x")));
    }

    [Fact]
    public void TempFileAndDirectoryNames()
    {
        var t = FileSystem.GetTempFileName(dir, "abcd");
        Assert.True(File.Exists(t));
        // The assert checks only the first three characters of the prefix in the name.
        Assert.StartsWith(P("abc"), t);
        Assert.NotEqual(t, FileSystem.GetTempFileName(dir, "abcd"));
        Assert.Throws<DirectoryNotFoundException>(() => FileSystem.GetTempFileName(P("none")));
        var d = FileSystem.GetTempDirectoryName(dir);
        Assert.True(Directory.Exists(d));
        Assert.NotEqual(d, FileSystem.GetTempDirectoryName(dir));
    }

    [Fact]
    public void RelativePathsAndWildcards()
    {
        Directory.CreateDirectory(P("x/y"));
        Write(P("x/z/f.txt"), "F");
        // Relative paths come back with backslashes: from folder x/y, the file x/z/f.txt is
        // ..\z\f.txt.
        Assert.Equal(@"..\z\f.txt", PathName.GetRelativePath(new PathName(P("x/y")), new PathName(P("x/z/f.txt"))).ToString());
        // Here the starting point is a file, and the result ..\y is counted from its folder x/z.
        Assert.Equal(@"..\y", FileSystem.GetRelativePath(P("x/z/f.txt"), P("x/y")));
        // When the first path is the relative "x", the result is the second path unchanged apart
        // from backslashes.
        Assert.Equal(FileSystem.ToBackslash(P("x")), FileSystem.GetRelativePath("x", P("x")));

        Write(P("w/a.txt"), "");
        Write(P("w/b.txt"), "");
        Write(P("w/c.log"), "");
        // A pattern expands to its matching files, and a path without wildcards comes back as
        // itself.
        Assert.Equal(new[] { P("w/a.txt"), P("w/b.txt") }, FileSystem.ExpandWildcard(P("w/*.txt")).OrderBy(s => s));
        Assert.Equal(new[] { P("w/c.log") }, FileSystem.ExpandWildcard(P("w/c.log")));
    }

    [Fact]
    public void FileOutputStreamCommitsOrAbandons()
    {
        var f = Write(P("out.txt"), "old");
        using (var s = new FileOutputStream(f))
        {
            s.WriteByte((byte)'x');
            // Written bytes stay out of the file until Commit, and a second Commit returns false.
            Assert.Equal("old", File.ReadAllText(f));
            Assert.True(s.Commit());
            Assert.False(s.Commit());
        }
        Assert.Equal("x", File.ReadAllText(f));
        using (var s = new FileOutputStream(f))
            s.WriteByte((byte)'y');
        // Disposing without Commit leaves the old text and no temporary file behind.
        Assert.Equal("x", File.ReadAllText(f));
        Assert.Equal(new[] { f }, Directory.GetFiles(dir));
    }

    [Fact]
    public void BinaryFileOutputStreamWritesAndDisposesOnce()
    {
        var f = P("records.bin");
        using (var o = new BinaryFileOutputStream(f))
        {
            o.WriteBytes(new byte[] { 1, 2, 3 });
            // The int is written as four bytes, which ReadStruct<int> reads back below.
            o.WriteStruct(new[] { 0x0504 });
        }
        using var i = new BinaryFileInputStream(f);
        Assert.Equal(new byte[] { 1, 2, 3 }, i.ReadBytes(3));
        // Only 4 bytes are left for an 8-byte record.
        Assert.Throws<EndOfStreamException>(() => i.PeekStruct<long>(3));
        Assert.Equal(0x0504, i.ReadStruct<int>());
    }

    [Fact]
    public void CSVFileReaderTrimsTrailingBlanksBeforeCrLf()
    {
        // Trailing blanks and tabs are trimmed from unquoted fields, both before a comma and
        // before CRLF, while the quoted field keeps its spaces.
        using var r = new CSVFileReader(new StringReader("a  ,b \t\r\n\" c \"\r\n"));
        Assert.True(r.Read());
        Assert.Equal(new[] { "a", "b" }, r);
        Assert.True(r.Read());
        Assert.Equal(new[] { " c " }, r);
    }

    [Fact]
    public void LockedFileIsRetriedAsTheSettingsSay()
    {
        var f = Write(P("locked.txt"), "L");
        FileStream Open(IRetrySettings r) => FileSystem.CreateFileStream(f, FileMode.Open, FileAccess.Read, FileShare.Read, r);
        // Holding the file with FileShare.None makes each open fail with code 32 until this stream
        // is disposed.
        var lockStream = new FileStream(f, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        try
        {
            var gaveUp = new CountingRetrySettings { Count = 3 };
            Assert.Equal(32, Assert.Throws<IOException>(() => Open(gaveUp)).HResult & 0xFFFF);
            // A count of 3 gives three waits before the open gives up.
            Assert.Equal(3, gaveUp.Waits);
            var aborted = new CountingRetrySettings { Count = 3, IsAborted = true };
            Assert.Throws<IOException>(() => Open(aborted));
            var timedOut = new CountingRetrySettings { Count = 3, Timeout = 0 };
            Assert.Throws<IOException>(() => Open(timedOut));
            // Neither an aborted setting nor a zero timeout waits at all.
            Assert.Equal(0, aborted.Waits + timedOut.Waits);

            var released = new CountingRetrySettings { Count = 5 };
            // The lock is released during the second wait, so the next try opens the file.
            released.OnWait = () => { if (released.Waits == 2) lockStream.Dispose(); };
            using (Open(released)) { }
            Assert.Equal(2, released.Waits);
        }
        finally
        {
            lockStream.Dispose();
        }
        var missing = new CountingRetrySettings { Count = 3 };
        Assert.Throws<FileNotFoundException>(() => FileSystem.CreateFileStream(P("none"), FileMode.Open, FileAccess.Read, FileShare.Read, missing));
        // A missing file fails at once, with no retry.
        Assert.Equal(0, missing.Waits);
    }

    [Fact]
    public void WinIOErrorMapsEachCodeToItsException()
    {
        Assert.Equal("f", Assert.Throws<FileNotFoundException>(() => Error.WinIOError(2, "f")).FileName);
        Assert.Throws<DirectoryNotFoundException>(() => Error.WinIOError(3, "d"));
        Assert.Throws<UnauthorizedAccessException>(() => Error.WinIOError(5, "d"));
        Assert.Throws<DriveNotFoundException>(() => Error.WinIOError(15, "d"));
        Assert.Throws<PathTooLongException>(() => Error.WinIOError(206, "d"));
        Assert.Throws<OperationCanceledException>(() => Error.WinIOError(995, "d"));
        var e = Assert.Throws<IOException>(() => Error.WinIOError(183, "d"));
        // The HResult is 0x80070000 plus the code: 0x80070000 + 183 (0xB7) = 0x800700B7.
        Assert.Equal(unchecked((int)0x800700B7), e.HResult);
        Assert.EndsWith(": d", e.Message);
    }
}
