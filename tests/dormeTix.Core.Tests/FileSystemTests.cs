using System.IO;

using dormeTix.Core.Platforms;

using Xunit;

namespace dormeTix.Core.Tests;

public class FileSystemTests
{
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
        Assert.Equal(unchecked((int)0x800700B7), e.HResult);
        Assert.EndsWith(": d", e.Message);
    }
}
