/*
 * Exposes a file, or a directory of files, as a data source keyed by dataKey. Locking per key uses
 * .lock files, and transactional writes use .tmp files. ToFilename maps each key to a path, and
 * the other members build on it. A writer calls BeginTransaction, Lock and GetOutputStream, then
 * either CommitTransaction, which moves each .tmp file over its target, or RollbackTransaction,
 * which deletes them. Held locks stay in LockInfos, guarded by locking on that dictionary, until
 * Unlock, UnlockAll or Close disposes them.
 */
using dormeTix.Core.Properties;
using dormeTix.Core.Transactions;
using dormeTix.Core.Utilities;
using System;
using System.Collections.Generic;

namespace dormeTix.Core.IO.DataSources
{
  public class DataSource : DataSourceBase
  {
    /// <summary>
    /// Lock resources held by this instance, keyed by dataKey. The dictionary is created on first
    /// access.
    /// </summary>
    private Dictionary<NullableKey<object>, Resource> _lockInfos;
    private Dictionary<NullableKey<object>, Resource> LockInfos
    {
      get { return _lockInfos ?? (_lockInfos = new Dictionary<NullableKey<object>, Resource>()); }
    }

    public PathName Location { get; }

    public override bool EditSupported
    {
      get { return true; }
    }

    public DataSource(PathName location)
    {
      // TidyPath makes the location absolute; if that fails, the text is kept as given.
      Location = new PathName(PathName.TidyPath(location.ToString()));
    }

    // arg can contain $DESKTOP ... special folder.
    public DataSource(string location)
      : this(new PathName(DataSourceVariables.SubstituteParameters(location)))
    {
    }

    /// <summary>
    /// For a directory location the key names a file inside it: location C:\data, key a.csv and
    /// suffix .lock give C:\data\a.csv.lock. For a file location the key replaces the file name in
    /// the same folder, and a null key keeps the location's own name.
    /// </summary>
    public string ToFilename(object dataKey, string suffix = "")
    {
      if (Location.IsDirectory)
      {     //　ディレクトリの時はdataKeyでファイル名を作る
        return (Location + (dataKey?.ToString() ?? string.Empty)).ToString() + suffix;
      }
      else
      {
        return (Location.DirectoryName + "/" + (dataKey?.ToString() ?? Location.FileName)).ToString() + suffix;
      }
    }

    public override Resource GetInputStream(object dataKey = null)
    {
      string file = ToFilename(dataKey);
      return new Resource(new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read), file);
    }

    public override void Close()
    {
      lock (LockInfos)
      {
        foreach (var r in LockInfos.Values)
        {
          r.Dispose();
        }
        LockInfos.Clear();
      }
    }

    #region IDataSourceLock

    public override bool Lock(object dataKey = null)
    {
      try
      {
        var path = new PathName(ToFilename(dataKey, ".lock"));

        // An existing lock file counts as success only when this instance already holds the key. A
        // second Lock of a held key returns true without adding it again.
        if (path.IsExists)
        {
          lock (LockInfos)
          {
            return LockInfos.ContainsKey(dataKey);
          }
        }

        // The lock file is opened with FileShare.None and DeleteOnClose, so it exists only while
        // the Resource stored in LockInfos keeps it open.
        var info = new Resource
        (
          new System.IO.FileStream
          (
            path.ToString(), System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None, 1, System.IO.FileOptions.DeleteOnClose
          ),
          path.ToString()
        );

        lock (LockInfos)
        {
          LockInfos.Add(dataKey, info);
        }

        return true;
      }
      catch (Exception)
      {
        // Any failure, such as the file being held by another process, reports the key as not
        // locked.
        return false;
      }
    }

    /// <summary>
    /// Lockを獲得できなければ既にLockされていると判定する.
    /// </summary>
    /// <returns></returns>
    public override DataSourceLockInfo LockEx(object dataKey = null)
    {
      // The lock is tried only when the data file itself exists; otherwise the two-argument result
      // is returned without touching any lock file.
      if (PathName.TestExists(ToFilename(dataKey)))
      {
        return new DataSourceLockInfo(Lock(dataKey));
      }
      return new DataSourceLockInfo(false, false);
    }

    public override void Unlock(object dataKey = null)
    {
      lock (LockInfos)
      {
        Resource info;
        // Disposing the stream deletes the .lock file because it was opened with DeleteOnClose.
        if (LockInfos.TryGetValue(dataKey, out info))
        {
          info.Dispose();
          LockInfos.Remove(dataKey);
        }
      }
    }
    public override void UnlockAll()
    {
      lock (LockInfos)
      {
        foreach (var info in LockInfos.Values)
        {
          info.Dispose();
        }
        LockInfos.Clear();
      }
    }

    public bool IsLocked(object dataKey = null)
    {
      lock (LockInfos)
      {
        return LockInfos.ContainsKey(dataKey);
      }
    }

    #endregion

    #region IDataSourceTransaction

    private HashSet<NullableKey<object>> outputDataKeys;
    private ITransactionSetting transactionSetting;


    public override void BeginTransaction(ITransactionSetting setting = null)
    {
      // Starts an empty set of the keys written in this transaction. Without a setting, a
      // BackupFolderTransactionSetting is used.
      outputDataKeys = new HashSet<NullableKey<object>>();
      transactionSetting = setting ?? new BackupFolderTransactionSetting();
      transactionSetting?.BeginTransaction(this);
    }

    public override Resource GetOutputStream(object dataKey = null)
    {
      // Returns null when no transaction has begun, when this instance does not hold the key's
      // lock, or when the key already has an output stream in this transaction.
      if (outputDataKeys == null)
      {
        return null;
      }
      if (!IsLocked(dataKey))
      {
        return null;
      }
      if (outputDataKeys.Contains(dataKey))
      {
        return null;
      }
      outputDataKeys.Add(dataKey);

      // The setting's Backup runs before the .tmp file is created. Data goes only to the .tmp
      // file, so the real file stays untouched until commit.
      transactionSetting?.Backup(dataKey);

      string file = ToFilename(dataKey, ".tmp");
      return new Resource(new System.IO.FileStream(file, System.IO.FileMode.Create, System.IO.FileAccess.Write), file);
    }

    public override void CommitTransaction()
    {
      if (outputDataKeys == null)
      {
        return;
      }

      foreach (var dataKey in outputDataKeys)
      {
        string file = ToFilename(dataKey.Value);
        string tmpfile = ToFilename(dataKey.Value, ".tmp");
        // The target is deleted before the .tmp file is moved onto its name, and only then is the
        // setting told that the key was committed.
        FileSystem.Delete(file, FileOperationOption.None);
        FileSystem.Move(tmpfile, file, MoveFileFlags.None);

        transactionSetting?.Commit(dataKey.Value);
      }
      outputDataKeys.Clear();

      transactionSetting?.CommitFinish();
      (transactionSetting as IDisposable)?.Dispose();
    }

    public override void RollbackTransaction()
    {
      if (outputDataKeys == null)
      {
        return;
      }

      foreach (var dataKey in outputDataKeys)
      {
        // Only the .tmp files are removed, because the real files were never written.
        string tmpfile = ToFilename(dataKey.Value, ".tmp");
        FileSystem.Delete(tmpfile, FileOperationOption.None);

        transactionSetting?.Rollback(dataKey.Value);
      }
      outputDataKeys.Clear();

      transactionSetting?.RollbackFinish();
      (transactionSetting as IDisposable)?.Dispose();
    }

    #endregion

    public override void WriteInfo(IWritable writable)
    {
      writable.WriteLine($"   path={Location}");
    }

    public static IDataSource CreateInstance(string typeName, string value)
    {
      if (typeName == null)
      {
        throw new ArgumentNullException("typeName");
      }
      if (value == null)
      {
        value = string.Empty;
      }

      // The value is split on semicolons and each part is trimmed: "C:\data; x" gives ["C:\data",
      // "x"]. A null value yields one empty argument.
      var args = Array.ConvertAll(value.Split(';'), s => s.Trim());

      return Utility.CreateInstance<IDataSource>(typeName, args);
    }

    internal static IDataSource FromArgs(ICreateDataSourceContext context)
    {
      // Only a single argument, the location, is accepted; any other count yields null.
      if (context.Args.Length != 1)
      {
        return null;
      }

      return new DataSource(context.Args[0]);
    }
  }
}
