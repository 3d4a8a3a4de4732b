/*
 * Stand-in for credui.dll's credential dialog on this host: CredUIPromptForWindowsCredentialsW
 * and CredUnPackAuthenticationBufferW.
 *
 * The dialog is a device of the Windows desktop and can't be shown here, so the prompt answers
 * ERROR_CANCELLED (the user closed it) unless the environment variables CREDUI_USERNAME and
 * CREDUI_PASSWORD give what a user would type (tests set them in their own process). The answer
 * is packed into an authentication buffer of this file's own layout, allocated with malloc (Mono's
 * Marshal.FreeCoTaskMem frees it), which CredUnPackAuthenticationBufferW unpacks. The domain
 * comes back empty: the whole name as typed is the user name, as for a generic credential.
 */
#include "winapi.h"

#define ERROR_SUCCESS 0
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_CANCELLED 1223

/* The packed buffer: the lengths of the user name and password (in WCHARs, no NUL), then both. */
typedef struct {
    DWORD user_len, password_len;
} packed;

DWORD CredUIPromptForWindowsCredentialsW(const void *pUiInfo, DWORD dwAuthError, DWORD *pulAuthPackage,
                                         const void *pvInAuthBuffer, DWORD ulInAuthBufferSize,
                                         void **ppvOutAuthBuffer, DWORD *pulOutAuthBufferSize,
                                         BOOL *pfSave, DWORD dwFlags)
{
    const char *user = getenv("CREDUI_USERNAME"), *password = getenv("CREDUI_PASSWORD");
    packed *p;
    (void)pUiInfo, (void)dwAuthError, (void)pulAuthPackage, (void)pvInAuthBuffer, (void)ulInAuthBufferSize, (void)dwFlags;
    if (!user)
        return ERROR_CANCELLED;
    if (!password)
        password = "";

    /* a UTF-8 string has at least as many bytes as its UTF-16 form has WCHARs */
    size_t cap = strlen(user) + strlen(password) + 2;
    if (!(p = malloc(sizeof *p + cap * sizeof(WCHAR))))
        return ERROR_NOT_ENOUGH_MEMORY;
    p->user_len = to_wide(user, (WCHAR *)(p + 1), cap);
    p->password_len = to_wide(password, (WCHAR *)(p + 1) + p->user_len, cap - p->user_len);
    *pfSave = 0;
    *ppvOutAuthBuffer = p;
    *pulOutAuthBufferSize = sizeof *p + (p->user_len + p->password_len) * sizeof(WCHAR);
    return ERROR_SUCCESS;
}

/* Copies len WCHARs and a NUL to out if *max has room; sets *max to the room needed. */
static int copy(const WCHAR *s, size_t len, WCHAR *out, DWORD *max)
{
    int fits = *max > len;
    if (fits) {
        memcpy(out, s, len * sizeof(WCHAR));
        out[len] = 0;
    }
    *max = len + 1;
    return fits;
}

BOOL CredUnPackAuthenticationBufferW(DWORD dwFlags, const void *pAuthBuffer, DWORD cbAuthBuffer,
                                     WCHAR *pszUserName, DWORD *pcchMaxUserName,
                                     WCHAR *pszDomainName, DWORD *pcchMaxDomainName,
                                     WCHAR *pszPassword, DWORD *pcchMaxPassword)
{
    const packed *p = pAuthBuffer;
    (void)dwFlags, (void)cbAuthBuffer;
    const WCHAR *user = (const WCHAR *)(p + 1);
    int fits = copy(user, p->user_len, pszUserName, pcchMaxUserName);
    fits &= copy(user, 0, pszDomainName, pcchMaxDomainName);
    fits &= copy(user + p->user_len, p->password_len, pszPassword, pcchMaxPassword);
    if (!fits) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    return 1;
}
