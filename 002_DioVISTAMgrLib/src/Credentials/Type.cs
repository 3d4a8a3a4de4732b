namespace DioVISTAMgrLib.Credentials
{
    /// <summary>
    /// The kind of credential (CRED_TYPE_*).
    /// </summary>
    internal enum Type
    {
        Generic = 1,
    }
}
