/*
 * Transaction control; BeginTransaction takes an optional setting that is null when omitted.
 */
namespace dormeTix.Core.Transactions;

public interface ITransaction
{
    void BeginTransaction(ITransactionSetting? setting = null);

    void CommitTransaction();

    void RollbackTransaction();
}
