namespace DioVISTAMgrLib.Credentials
{
    /// <summary>
    /// What the user typed into the credential dialog.
    /// </summary>
    internal class PromptResult
    {
        public PromptResult(string userName, string password)
        {
            this.UserName = userName;
            this.Password = password;
        }

        public string UserName { get; }

        public string Password { get; }
    }
}
