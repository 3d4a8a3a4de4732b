/*
 * Persists the MSAL user token cache to a file encrypted with Windows DPAPI for the current user.
 * Bind registers callbacks that load the file into the cache before each cache access and write it
 * back after any access that changed it. A shared lock serializes those file operations within the
 * process. If the cache path cannot be prepared, both callbacks do nothing and tokens live only in
 * memory.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Identity.Client;
using static DioVISTAMgrLib.IO.Loggers;

namespace DioVISTAMgrLib.Auths
{
    static class TokenCacheHelper
    {
        /// <summary>
        /// Resolved once, when the type is first used; null means the folder could not be created.
        /// </summary>
        static readonly string CacheFileName = GetCacheFileName();
        static readonly object lockObj = new();

        /// <summary>
        /// Extra entropy passed to both Protect and Unprotect; the file can only be decrypted with
        /// these same bytes by the same Windows user.
        /// </summary>
        static readonly byte[] entropy = System.Text.Encoding.ASCII.GetBytes("TOKEN_CACHE_ENTROPY_PLACEHOLDER");

        public static void Bind(ITokenCache tokenCache)
        {
            tokenCache.SetBeforeAccess(BeforeAccessNotification);
            tokenCache.SetAfterAccess(AfterAccessNotification);
        }

        static void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            if (CacheFileName == null)
            {
                return;
            }

            lock (lockObj)
            {
                args.TokenCache.DeserializeMsalV3(ReadData(CacheFileName));
            }
        }

        static void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            // Skipping unchanged states avoids rewriting the file on every read-only token lookup.
            if (!args.HasStateChanged || CacheFileName == null)
            {
                return;
            }
            lock (lockObj)
            {
                WriteData(CacheFileName, args.TokenCache.SerializeMsalV3());
            }
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be read or decrypted; the failure is
        /// logged rather than thrown, so the error does not leave the cache callback.
        /// </summary>
        static byte[] ReadData(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    return ProtectedData.Unprotect(File.ReadAllBytes(fileName), entropy,
                        DataProtectionScope.CurrentUser);
                }
            }
            catch (Exception ex)
            {
                AppLog.Error(ex);
            }

            return null;
        }

        static void WriteData(string fileName, byte[] data)
        {
            try
            {
                File.WriteAllBytes(fileName, ProtectedData.Protect(data, entropy, DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                AppLog.Error(ex);
            }
        }

        static string GetCacheFileName()
        {
            try
            {
                var dirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                    Environment.SpecialFolderOption.Create), "Draviria", "DioVISTA");
                Directory.CreateDirectory(dirPath);
                return Path.Combine(dirPath, "DioVISTAMgr.msalcache");
            }
            catch (Exception ex)
            {
                AppLog.Error(ex);
                return null;
            }
        }
    }
}
