/*
 * Two round trips through the account's persisted and shared forms. The first saves an Account to
 * its config file, reloads it and checks the key history and the token's tie to the object id. The
 * second writes UserData into a memory-mapped view and reads each field back at its byte offset.
 */
using System.IO.MemoryMappedFiles;
using DioVISTAMgrLib.Auths;
using Xunit;

namespace DioVISTAMgrLib.Tests;

public class AccountTests
{
    [Fact]
    public void SaveLoadKeepsKeyHistoryOrderAndDropsAnotherUsersToken()
    {
        // Must name the file Account.Save writes, so that the finally block removes what the test
        // created.
        var file = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME")!, "Draviria", "DioVISTA", "DioVISTAMgr.conf");
        try
        {
            var account = new Account
            {
                LicenseKey = "K-5",
                LicenseKeyHistories = Enumerable.Range(0, 12).Select(i => "K-" + i).ToArray(),
            };
            account.UpdateObjectId("oid-1");
            account.ActiveToken = "token-1";
            account.Save();
            // Base64 has no '-': the keys and token never show in clear.
            Assert.DoesNotContain("K-", File.ReadAllText(file));
            Assert.DoesNotContain("token-1", File.ReadAllText(file));

            var loaded = Account.Load();
            // Twelve keys K-0..K-11 with K-5 current come back as K-5 first, then the rest in
            // their order without the duplicate K-5, cut to ten entries, so K-10 and K-11 are
            // gone.
            Assert.Equal(new[] { "K-5", "K-0", "K-1", "K-2", "K-3", "K-4", "K-6", "K-7", "K-8", "K-9" }, loaded.LicenseKeyHistories);
            Assert.Equal("K-5", loaded.LicenseKey);
            // The token is only given back after the object id is set to the one it was saved
            // with; a different id yields null.
            loaded.UpdateObjectId("oid-1");
            Assert.Equal("token-1", loaded.ActiveToken);
            loaded.UpdateObjectId("oid-2");
            Assert.Null(loaded.ActiveToken);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void UserDataWriteFillsTheSharedLayout()
    {
        using var map = MemoryMappedFile.CreateNew("ud" + Guid.NewGuid().ToString("N"), WebLicenseApi.UserData.Size);
        using var view = map.CreateViewAccessor();
        var expire = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        new WebLicenseApi.UserData(new string('K', 70), "user@example.com", "map", expire).Write(view);

        string Read(long offset)
        {
            var text = "";
            // Reads UTF-16 characters two bytes at a time until a zero character, so each field
            // must be zero-terminated inside its slot.
            for (char c; (c = view.ReadChar(offset)) != 0; offset += 2)
            {
                text += c;
            }
            return text;
        }
        // The 70-character key comes back as 63 characters: the slot up to offset 128 holds 64
        // UTF-16 characters, one of them the terminator.
        Assert.Equal(new string('K', 63), Read(0));
        Assert.Equal("user@example.com", Read(128));
        Assert.Equal("map", Read(640));
        Assert.Equal(expire.ToFileTimeUtc(), view.ReadInt64(2688));
    }
}
