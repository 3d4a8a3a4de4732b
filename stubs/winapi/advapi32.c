/*
 * Stand-in for advapi32.dll's credential store on this host: CredReadW, CredWriteW and CredFree
 * (the Windows credential manager can't be had here).
 *
 * Credentials are really stored, in one file: the path that the environment variable
 * WINAPI_CREDENTIALS_FILE gives, else ~/.winapi-credentials. Each record keeps the exact
 * TargetName, the UserName and the credential blob, which is what the caller writes and reads
 * back; a target name is found as written. Strings are UTF-16 (WCHAR) as on Windows; errors are
 * given in errno as Win32 codes (Mono's SetLastError reads it).
 */
#include <stdio.h>
#include <fcntl.h>
#include <unistd.h>

#include "winapi.h"

typedef struct {
    DWORD Flags;
    DWORD Type;
    WCHAR *TargetName;
    WCHAR *Comment;
    DWORD LastWritten[2]; /* FILETIME, not kept */
    DWORD CredentialBlobSize;
    uint8_t *CredentialBlob;
    DWORD Persist;
    DWORD AttributeCount;
    void *Attributes;
    WCHAR *TargetAlias;
    WCHAR *UserName;
} CREDENTIALW;

#define ERROR_WRITE_FAULT 29
#define ERROR_NOT_FOUND 1168

/* One record in the file: this header, then the target name and user name (UTF-16, no NUL) and
 * the blob, padded to a multiple of 4 bytes so that the next header is aligned. */
typedef struct {
    DWORD target_len, user_len, blob_size;
} record;

static size_t record_size(const record *r)
{
    return (sizeof *r + ((size_t)r->target_len + r->user_len) * sizeof(WCHAR) + r->blob_size + 3) & ~(size_t)3;
}

static const char *store_path(char *buf, size_t size)
{
    const char *path = getenv("WINAPI_CREDENTIALS_FILE");
    if (path && *path)
        return path;
    snprintf(buf, size, "%s/.winapi-credentials", getenv("HOME") ? getenv("HOME") : ".");
    return buf;
}

/* The whole store in memory; NULL with *size 0 when there is no file yet. */
static uint8_t *load(size_t *size)
{
    char buf[4096];
    FILE *f = fopen(store_path(buf, sizeof buf), "rb");
    uint8_t *data = NULL;
    *size = 0;
    if (!f)
        return NULL;
    for (size_t n; (data = realloc(data, *size + 4096)) && (n = fread(data + *size, 1, 4096, f)) > 0;)
        *size += n;
    fclose(f);
    return data;
}

/* The record at *offset (NULL at the end), moving *offset past it. */
static const record *next(const uint8_t *data, size_t size, size_t *offset)
{
    const record *r;
    if (*offset == size)
        return NULL;
    r = (const record *)(data + *offset);
    *offset += record_size(r);
    return r;
}

static int matches(const record *r, const WCHAR *target)
{
    size_t len = wlen(target);
    return r->target_len == len && memcmp(r + 1, target, len * sizeof(WCHAR)) == 0;
}

BOOL CredReadW(const WCHAR *TargetName, DWORD Type, DWORD Flags, CREDENTIALW **Credential)
{
    size_t size, offset = 0;
    uint8_t *data = load(&size);
    const record *r;
    (void)Type, (void)Flags;
    while ((r = next(data, size, &offset)) && !matches(r, TargetName))
        ;
    if (!r) {
        free(data);
        errno = ERROR_NOT_FOUND;
        return 0;
    }

    /* One block, freed by CredFree: the structure, then the strings with their NULs, then the blob. */
    size_t target_len = r->target_len, user_len = r->user_len;
    CREDENTIALW *c = calloc(1, sizeof *c + (target_len + user_len + 2) * sizeof(WCHAR) + r->blob_size);
    const WCHAR *strings = (const WCHAR *)(r + 1);
    c->TargetName = (WCHAR *)(c + 1);
    memcpy(c->TargetName, strings, target_len * sizeof(WCHAR));
    c->UserName = c->TargetName + target_len + 1;
    memcpy(c->UserName, strings + target_len, user_len * sizeof(WCHAR));
    c->CredentialBlobSize = r->blob_size;
    c->CredentialBlob = r->blob_size ? (uint8_t *)(c->UserName + user_len + 1) : NULL;
    memcpy((uint8_t *)(c->UserName + user_len + 1), strings + target_len + user_len, r->blob_size);
    free(data);
    *Credential = c;
    return 1;
}

BOOL CredWriteW(const CREDENTIALW *Credential, DWORD Flags)
{
    char buf[4096];
    size_t size, offset = 0, start;
    uint8_t *data;
    const record *r;
    FILE *f;
    int fd;
    (void)Flags;
    if (!Credential || !Credential->TargetName) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }

    /* Writes the records of other targets again, then this one. */
    data = load(&size);
    /* Only the user may read the store: it holds passwords. */
    if ((fd = open(store_path(buf, sizeof buf), O_WRONLY | O_CREAT | O_TRUNC, 0600)) < 0 || !(f = fdopen(fd, "wb"))) {
        if (fd >= 0)
            close(fd);
        free(data);
        errno = ERROR_WRITE_FAULT;
        return 0;
    }
    for (start = 0; (r = next(data, size, &offset)); start = offset)
        if (!matches(r, Credential->TargetName))
            fwrite(data + start, 1, offset - start, f);
    free(data);

    record n = {
        .target_len = wlen(Credential->TargetName),
        .user_len = Credential->UserName ? wlen(Credential->UserName) : 0,
        .blob_size = Credential->CredentialBlobSize,
    };
    static const char padding[4];
    fwrite(&n, sizeof n, 1, f);
    fwrite(Credential->TargetName, sizeof(WCHAR), n.target_len, f);
    fwrite(Credential->UserName, sizeof(WCHAR), n.user_len, f);
    fwrite(Credential->CredentialBlob, 1, n.blob_size, f);
    fwrite(padding, 1, (4 - (n.target_len + n.user_len) * sizeof(WCHAR) - n.blob_size) & 3, f);
    if (fclose(f) != 0) {
        errno = ERROR_WRITE_FAULT;
        return 0;
    }
    return 1;
}

void CredFree(void *Buffer)
{
    free(Buffer);
}
