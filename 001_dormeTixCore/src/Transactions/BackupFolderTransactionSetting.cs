using System;
using System.Collections.Generic;
using System.IO;
using dormeTix.Core.IO;
using dormeTix.Core.IO.DataSources;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Transactions;

/// <summary>
/// Before a data file is first written, its original is copied into a backup folder beside the
/// data. A rolled back key gets its original copied back, or is removed when it had none, which
/// also repairs a commit that stopped half way. When the transaction finishes (or the setting is
/// disposed) the folder is deleted.
/// </summary>
public class BackupFolderTransactionSetting : ITransactionSetting, IDisposable
{
    private DataSource? dataSource;
    private string? backupPath;
    private readonly Dictionary<NullableKey<object>, string?> backupFiles = new();

    private DataSource Source
    {
        get { return dataSource ?? throw new InvalidOperationException(Resources.TransactionIsNotStarted); }
    }

    public void BeginTransaction(IDataSource dataSource)
    {
        this.dataSource = dataSource as DataSource ?? throw new NotSupportedException();
    }

    /// <summary>
    /// A folder of its own for this transaction, made in the folder that holds the data files.
    /// </summary>
    public string GetBackupPath(IDataSource dataSource)
    {
        var location = ((DataSource)dataSource).Location;
        return FileSystem.GetGuidDirectoryName(location.IsDirectory ? location.ToString() : location.DirectoryName, ".backup");
    }

    public void Backup(object dataKey)
    {
        var file = Source.ToFilename(dataKey);
        // A key is backed up once; a new file has no original (null), so a rollback removes it.
        if (backupFiles.ContainsKey(dataKey))
        {
            return;
        }
        if (!File.Exists(file))
        {
            backupFiles.Add(dataKey, null);
            return;
        }

        backupPath ??= GetBackupPath(Source);
        var backupFile = Path.Combine(backupPath, Path.GetFileName(file));
        FileSystem.Copy(file, backupFile, true);
        backupFiles.Add(dataKey, backupFile);
    }

    public void Commit(object dataKey)
    {
        // The backups are kept until the end, for a rollback after a failed commit.
        _ = Source;
    }

    public void CommitFinish()
    {
        Dispose();
    }

    public void Rollback(object dataKey)
    {
        var file = Source.ToFilename(dataKey);
        if (backupFiles.TryGetValue(dataKey, out var backupFile))
        {
            if (backupFile == null)
            {
                FileSystem.Delete(file);
            }
            else
            {
                FileSystem.Copy(backupFile, file, true);
            }
        }
    }

    public void RollbackFinish()
    {
        Dispose();
    }

    public void Dispose()
    {
        if (backupPath != null)
        {
            FileSystem.DeleteDirectory(backupPath, true);
        }
        backupPath = null;
        backupFiles.Clear();
        dataSource = null;
    }
}
