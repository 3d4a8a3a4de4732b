/*
 * Per-data-source transaction hooks: begin on a data source, back up, commit or roll back by
 * object key, finish each phase, and report a backup path.
 */
namespace dormeTix.Core.Transactions;

public interface ITransactionSetting
{
    void BeginTransaction(dormeTix.Core.IO.DataSources.IDataSource dataSource);

    void Backup(object dataKey);

    void Commit(object dataKey);

    void CommitFinish();

    void Rollback(object dataKey);

    void RollbackFinish();

    string GetBackupPath(dormeTix.Core.IO.DataSources.IDataSource dataSource);
}
