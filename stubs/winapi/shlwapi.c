/*
 * Stand-in for the Windows shlwapi.dll function that the code imports (dormeTix.Core's
 * Platforms.WindowsAPI.PathRelativePathTo), written from its caller. Pure string work on UTF-16
 * paths: '\' and '/' both separate, names compare without ASCII case, the result uses '\'.
 * Built into bin/libshlwapi.so, which Mono finds beside the assembly for "shlwapi.dll".
 */
#include "winapi.h"

typedef struct {
    const WCHAR *p;
    size_t n;
} part;

/* Splits s into its names; a leading run of separators is a first, root part. */
static size_t split(const WCHAR *s, part *parts)
{
    size_t k = 0;
    const WCHAR *q = s;
    while (is_sep(*q))
        q++;
    if (q > s)
        parts[k++] = (part){ s, (size_t)(q - s) };
    while (*q) {
        const WCHAR *b = q;
        while (*q && !is_sep(*q))
            q++;
        if (!(q - b == 1 && b[0] == '.'))
            parts[k++] = (part){ b, (size_t)(q - b) };
        while (is_sep(*q))
            q++;
    }
    return k;
}

static WCHAR fold(WCHAR c)
{
    return c == '/' ? '\\' : c >= 'A' && c <= 'Z' ? (WCHAR)(c + 32) : c;
}

static int same(part a, part b)
{
    if (a.n != b.n)
        return 0;
    for (size_t i = 0; i < a.n; i++)
        if (fold(a.p[i]) != fold(b.p[i]))
            return 0;
    return 1;
}

static int append(WCHAR *buf, size_t *len, const WCHAR *s, size_t n)
{
    if (*len + n >= MAX_PATH)
        return 0;
    memcpy(buf + *len, s, n * sizeof(WCHAR));
    *len += n;
    return 1;
}

/* The path from pszFrom (its folder when it is not a directory) to pszTo: ".\x", "..\..\x" or
 * "."; FALSE when they share no root. pszPath gets MAX_PATH characters at most. */
BOOL PathRelativePathToW(WCHAR *pszPath, const WCHAR *pszFrom, DWORD dwAttrFrom, const WCHAR *pszTo, DWORD dwAttrTo)
{
    (void)dwAttrTo;
    static const WCHAR dot[] = { '.' }, up[] = { '.', '.' }, sep[] = { '\\' };
    if (!pszPath || !pszFrom || !pszTo) {
        set_last_error(ERROR_INVALID_PARAMETER);
        return FALSE;
    }
    pszPath[0] = 0;
    if (wlen(pszFrom) >= MAX_PATH || wlen(pszTo) >= MAX_PATH)
        return FALSE;
    part from[MAX_PATH], to[MAX_PATH];
    size_t nf = split(pszFrom, from), nt = split(pszTo, to), c = 0;
    if (!(dwAttrFrom & FILE_ATTRIBUTE_DIRECTORY) && nf > 0 && !is_sep(from[nf - 1].p[0]))
        nf--;
    while (c < nf && c < nt && same(from[c], to[c]))
        c++;
    if (c == 0)
        return FALSE;

    WCHAR buf[MAX_PATH];
    size_t len = 0;
    int ok = c == nf ? append(buf, &len, dot, 1) : 1;
    for (size_t i = c; ok && i < nf; i++)
        ok = (i == c || append(buf, &len, sep, 1)) && append(buf, &len, up, 2);
    for (size_t i = c; ok && i < nt; i++)
        ok = append(buf, &len, sep, 1) && append(buf, &len, to[i].p, to[i].n);
    if (!ok)
        return FALSE;
    buf[len] = 0;
    memcpy(pszPath, buf, (len + 1) * sizeof(WCHAR));
    return TRUE;
}
