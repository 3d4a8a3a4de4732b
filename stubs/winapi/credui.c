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
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t WCHAR;
typedef uint32_t DWORD;
typedef int BOOL;

#define ERROR_SUCCESS 0
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_CANCELLED 1223

/* The packed buffer: the lengths of the user name and password (in WCHARs, no NUL), then both. */
typedef struct {
    DWORD user_len, password_len;
} packed;

/* UTF-8 to UTF-16; out may be NULL to count. Returns the length in WCHARs. */
static size_t utf16(const char *s, WCHAR *out)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t n = 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? 0x3F >> more : 0x7F;
        for (; more && (*p & 0xC0) == 0x80; more--)
            c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) {
            if (out) {
                out[n] = 0xD800 | ((c - 0x10000) >> 10);
                out[n + 1] = 0xDC00 | (c & 0x3FF);
            }
            n += 2;
        } else {
            if (out)
                out[n] = c;
            n++;
        }
    }
    return n;
}

DWORD CredUIPromptForWindowsCredentialsW(const void *pUiInfo, DWORD dwAuthError, DWORD *pulAuthPackage,
                                         const void *pvInAuthBuffer, DWORD ulInAuthBufferSize,
                                         void **ppvOutAuthBuffer, DWORD *pulOutAuthBufferSize,
                                         BOOL *pfSave, DWORD dwFlags)
{
    const char *user = getenv("CREDUI_USERNAME"), *password = getenv("CREDUI_PASSWORD");
    packed *p;
    (void)pUiInfo, (void)dwAuthError, (void)pulAuthPackage, (void)pvInAuthBuffer, (void)ulInAuthBufferSize, (void)dwFlags;
    if (!ppvOutAuthBuffer || !pulOutAuthBufferSize)
        return ERROR_INVALID_PARAMETER;
    if (!user)
        return ERROR_CANCELLED;
    if (!password)
        password = "";

    size_t user_len = utf16(user, NULL), password_len = utf16(password, NULL);
    size_t size = sizeof *p + (user_len + password_len) * sizeof(WCHAR);
    if (!(p = malloc(size)))
        return ERROR_NOT_ENOUGH_MEMORY;
    p->user_len = user_len;
    p->password_len = password_len;
    utf16(user, (WCHAR *)(p + 1));
    utf16(password, (WCHAR *)(p + 1) + user_len);
    if (pfSave)
        *pfSave = 0;
    *ppvOutAuthBuffer = p;
    *pulOutAuthBufferSize = size;
    return ERROR_SUCCESS;
}

/* Copies len WCHARs and a NUL to out if *max has room; sets *max to the room needed. */
static int copy(const WCHAR *s, size_t len, WCHAR *out, DWORD *max)
{
    int fits = out && *max > len;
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
    (void)dwFlags;
    if (!p || cbAuthBuffer < sizeof *p ||
        cbAuthBuffer != sizeof *p + ((size_t)p->user_len + p->password_len) * sizeof(WCHAR) ||
        !pcchMaxUserName || !pcchMaxPassword) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    const WCHAR *user = (const WCHAR *)(p + 1);
    int fits = copy(user, p->user_len, pszUserName, pcchMaxUserName);
    if (pcchMaxDomainName)
        fits &= copy(user, 0, pszDomainName, pcchMaxDomainName);
    fits &= copy(user + p->user_len, p->password_len, pszPassword, pcchMaxPassword);
    if (!fits) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    return 1;
}
