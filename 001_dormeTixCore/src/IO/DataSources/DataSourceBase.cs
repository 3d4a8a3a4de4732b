/*
 * Base class for data sources. Subclasses must supply GetInputStream and WriteInfo. Locking and
 * transactions throw NotSupportedException unless overridden, so check EditSupported, which is
 * false here, before writing. Disposing calls Close, the hook where subclasses release what they
 * hold.
 */
using dormeTix.Core.Transactions;
using dormeTix.Core.Properties;
using System;

namespace dormeTix.Core.IO.DataSources
{
  public abstract class DataSourceBase : IDataSource, ITransaction, IDisposable
  {
    #region Common

    public abstract Resource GetInputStream(object dataKey = null);
    public abstract void WriteInfo(IWritable writable);

    public virtual bool EditSupported
    {
      get { return false; }
    }

    public virtual bool Reloadable
    {
      get { return true; }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Close runs only from an explicit Dispose, since no finalizer is declared here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        Close();
      }
    }

    public virtual void Close()
    {
    }

    #endregion

    #region IDataSourceLock

    public virtual bool Lock(object dataKey = null)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Defaults to an attempt through Lock, so it throws as well unless Lock is overridden.
    /// </summary>
    public virtual DataSourceLockInfo LockEx(object dataKey = null)
    {
      return new DataSourceLockInfo(Lock(dataKey));
    }

    public virtual void Unlock(object dataKey = null)
    {
      throw new NotSupportedException();
    }

    public virtual void UnlockAll()
    {
      throw new NotSupportedException();
    }

    #endregion

    #region IDataSourceTransaction

    public virtual void BeginTransaction(ITransactionSetting setting = null)
    {
      throw new NotSupportedException();
    }

    public virtual Resource GetOutputStream(object dataKey = null)
    {
      throw new NotSupportedException();
    }

    public virtual void CommitTransaction()
    {
      throw new NotSupportedException();
    }

    public virtual void RollbackTransaction()
    {
      throw new NotSupportedException();
    }

    #endregion
  }
}
