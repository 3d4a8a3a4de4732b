namespace DioVISTAMgrLib;

/// <summary>
/// The authority and redirect strings are all built from TenantName and one policy name, so a
/// change of tenant only touches that constant.
/// </summary>
internal static class AzureAdB2c
{
    // Replace with your Azure AD B2C tenant name.
    private const string TenantName = "your-tenant";
    public const string ClientId = "00000000-0000-0000-0000-000000000000";

    // The names of the user flows or custom policies applied in the application.
    public const string PolicySignIn = "b2c_1_si";
    public const string PolicySignUpSignIn = "B2C_1A_TOTP_SIGNUP_SIGNIN";
    public const string PolicyResetPassword = "B2C_1A_TOTP_PASSWORDRESET";
    public const string PolicySignInDefault = "B2C_1A_TOTP_SIGNUP_SIGNIN";
    
    /// <summary>
    /// Static readonly fields initialise in the order they are written. Tenant and the host name
    /// must stay above RedirectUri and AuthorityBase, or those are built from null.
    /// </summary>
    private static readonly string Tenant = TenantName + ".onmicrosoft.com";
    private static readonly string AzureAdB2CHostname = TenantName + ".b2clogin.com";
    public static readonly string RedirectUri = $"https://{AzureAdB2CHostname}/oauth2/nativeclient";
    private static readonly string AuthorityBase = $"https://{AzureAdB2CHostname}/tfp/{Tenant}/";
    public static readonly string AuthoritySignIn = AuthorityBase + PolicySignIn;
    public static readonly string AuthoritySignUpSignIn = AuthorityBase + PolicySignUpSignIn;
    public static readonly string AuthorityResetPassword = AuthorityBase + PolicyResetPassword;
    public static readonly string AuthoritySignInDefault = AuthorityBase + PolicySignInDefault;

    // The scopes are permissions that are requested from the user when they sign in. They are useful for protecting 
    // web APIs and can be used to give granular access to certain functions in web applications.
    public static readonly string[] ApiScopes = { "openid" };
}
