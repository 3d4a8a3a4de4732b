/*
 * Persists the user's account between runs as an XML configuration file, with the hashed object
 * id, the active token and the license key history encrypted through AesHelper under a key built
 * from the machine's InstallTime registry value. Load deserializes, decrypts in place, then takes
 * the first history entry as the current license key. Save moves the current key to the front of
 * the history and serializes an encrypted copy, leaving this instance in plaintext. Both give up
 * quietly on any error: Load returns an empty Account, and Save writes nothing.
 */
using static DioVISTAMgrLib.IO.Loggers;
using DioVISTAMgrLib.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.Serialization;
using WebLicenseLib.Auths;

namespace DioVISTAMgrLib.Auths {
    [XmlRoot("configuration", Namespace = "")]
    public class Account : IEquatable<Account> {
        /// <summary>
        /// Save keeps at most this many keys, the current one included.
        /// </summary>
        const int MaxLicenseKeyHistories = 10;

        /// <summary>
        /// Not written to the file; only its hash in HashedObjectId is, so after Load it stays null
        /// and IsEmpty is true until UpdateObjectId sets it.
        /// </summary>
        [XmlIgnore]
        public string? ObjectId { get; set; }

        [XmlElement("d1")]
        public string? HashedObjectId { get; set; }

        [XmlIgnore]
        public string? LicenseKey { get; set; }

        /// <summary>過去に入力したライセンスキー</summary>
        [XmlElement("d2")]
        public string[]? LicenseKeyHistories { get; set; }

        [XmlElement("d3")]
        public string? ActiveToken { get; set; }

        [XmlIgnore]
        [MemberNotNullWhen(false, nameof(ObjectId), nameof(LicenseKey))]
        public bool IsEmpty => string.IsNullOrEmpty(ObjectId) || string.IsNullOrEmpty(LicenseKey);

        [XmlIgnore]
        [MemberNotNullWhen(true, nameof(ActiveToken))]
        public bool HasActiveToken => !string.IsNullOrEmpty(ActiveToken);

        [XmlIgnore]
        public string? HashKey => AuthHelper.ToHashKey(LicenseKey, ObjectId);

        /// <summary>
        /// Builds the config path under the local application data folder, creating the directory
        /// if needed. It returns null on any error, which makes Load and Save do nothing.
        /// </summary>
        private static string? GetConfigFileName() {
            try {
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                var directory = Path.Combine(appData, "Draviria", "DioVISTA");
                _ = Directory.CreateDirectory(directory);
                return Path.Combine(directory, "DioVISTAMgr.conf");
            } catch (Exception err) {
                AppLog.Error(err);
            }
            return null;
        }

        /// <summary>
        /// Initialised before ConfigFileName by textual order; every encrypt and decrypt uses this
        /// text as the key.
        /// </summary>
        static readonly string keyText = LoadInstallTime();
        private static string? ConfigFileName { get; } = GetConfigFileName();

        public Account() {
        }

        /// <summary>
        /// Copies references, so the copy and the source share one LicenseKeyHistories array.
        /// </summary>
        public Account(Account source) {
            this.ObjectId = source.ObjectId;
            this.HashedObjectId = source.HashedObjectId;
            this.LicenseKey = source.LicenseKey;
            this.ActiveToken = source.ActiveToken;
            this.LicenseKeyHistories = source.LicenseKeyHistories;
        }

        /// <summary>
        /// A changed hash means a different object id, so the stored ActiveToken is dropped, while
        /// the same id keeps it. A null HashedObjectId comes back from the file as an empty string,
        /// so a later null id still counts as a change.
        /// </summary>
        public void UpdateObjectId(string? objectId) {
            this.ObjectId = objectId;
            var hashedId = (objectId != null) ? AuthHelper.Sha256(objectId) : null;
            if (hashedId != this.HashedObjectId) {
                this.HashedObjectId = hashedId;
                this.ActiveToken = null;
            }
        }

        public static Account Load() {
            if (!string.IsNullOrEmpty(ConfigFileName)) {
                try {
                    using var stream = new FileStream(ConfigFileName, FileMode.Open, FileAccess.Read);
                    var serializer = new XmlSerializer(typeof(Account));
                    var account = (Account?)serializer.Deserialize(stream);
                    // Decrypts in place. A null result from Deserialize throws here and is caught,
                    // giving an empty Account, as does a missing or unreadable file.
                    Decrypt(account!, account!);
                    // Entry 0 is the last key saved, because Save puts a non-empty current key
                    // first.
                    if (account!.LicenseKeyHistories?.Length > 0) {
                        account!.LicenseKey = account!.LicenseKeyHistories[0];
                    }
                    return account!;
                } catch (Exception err) {
                    AppLog.Error(err);
                }
            }

            return new Account();
        }

        public void Save() {
            if (string.IsNullOrEmpty(ConfigFileName)) {
                return;
            }
            try {
                using var stream = new FileStream(ConfigFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                var serializer = new XmlSerializer(typeof(Account));
                var namespaces = new XmlSerializerNamespaces();
                namespaces.Add("", "");
                var account = new Account();
                // Current key first, then older distinct keys in their order, stopping at
                // MaxLicenseKeyHistories. Example: key B with history A, B, C gives B, A, C. An
                // empty key leaves the history unchanged.
                if (!string.IsNullOrEmpty(this.LicenseKey)) {
                    var ls = new List<string> {
                        LicenseKey,
                    };
                    if (LicenseKeyHistories != null) {
                        foreach (var lx in LicenseKeyHistories) {
                            if (!ls.Contains(lx)) {
                                ls.Add(lx);
                                if (ls.Count >= MaxLicenseKeyHistories) {
                                    break;
                                }
                            }
                        }
                    }
                    this.LicenseKeyHistories = ls.ToArray();
                }
                // Encrypts into the fresh Account so this instance keeps its plaintext values.
                Encrypt(this, account);
                serializer.Serialize(stream, account, namespaces);
            } catch (Exception err) {
                AppLog.Error(err);
            }
        }

        private static void Decrypt(Account source, Account dest) => EncDec(source, dest, Decrypt);

        private static void Encrypt(Account source, Account dest) => EncDec(source, dest, Encrypt);

        /// <summary>
        /// Null or empty input and any failure both yield an empty string, so an undecryptable
        /// value loads as empty instead of aborting Load.
        /// </summary>
        private static string Decrypt(string cipherText) {
            try {
                if (!cipherText.IsNullOrEmpty()) {
                    return AesHelper.Decrypt(keyText, cipherText);
                }
            } catch {
            }
            return string.Empty;
        }

        private static string Encrypt(string plainText) {
            try {
                if (!plainText.IsNullOrEmpty()) {
                    return AesHelper.Encrypt(keyText, plainText);
                }
            } catch {
            }
            return string.Empty;
        }

        /// <summary>
        /// Transforms HashedObjectId, ActiveToken and each history entry, keeping a null history
        /// null; source and dest may be the same instance.
        /// </summary>
        private static void EncDec(Account source, Account dest, Func<string, string> encdec) {
            dest.HashedObjectId = encdec(source.HashedObjectId!);
            dest.ActiveToken = encdec(source.ActiveToken!);
            List<string>? ls = null;
            if (source.LicenseKeyHistories != null) {
                ls = new List<string>();
                foreach (var lx in source.LicenseKeyHistories) {
                    ls.Add(encdec(lx));
                }
            }
            dest.LicenseKeyHistories = ls?.ToArray();
        }

        /// <summary>
        /// Returns InstallTime as decimal text, or "0" when it cannot be read.
        /// </summary>
        private static string LoadInstallTime() {
            try {
                using var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion")!;
                var installTime = Convert.ToInt64(key.GetValue("InstallTime"));
                return installTime.ToString();
            } catch (Exception err) {
                AppLog.Error(err);
                return "0";
            }
        }

        #region IEquals

        /// <summary>
        /// Ignores LicenseKeyHistories; GetHashCode uses a subset of these fields, so equal
        /// accounts hash equally.
        /// </summary>
        public bool Equals([AllowNull] Account other) {
            return other != null
                && ObjectId == other.ObjectId
                && HashedObjectId == other.HashedObjectId
                && LicenseKey == other.LicenseKey
                && ActiveToken == other.ActiveToken;
        }

        public override bool Equals(object? obj) {
            return Equals(obj as Account);
        }

        public override int GetHashCode() {
            return HashCode.Combine(ObjectId, LicenseKey, ActiveToken);
        }

        #endregion
    }
}
