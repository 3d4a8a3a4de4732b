/*
 * Stand-in for advapi32.dll's credential store on this host: CredReadW, CredWriteW and CredFree
 * (the Windows credential manager can't be had here).
 *
 * Credentials are really stored, in one file: the path that the environment variable
 * WINAPI_CREDENTIALS_FILE gives, else ~/.winapi-credentials. Each record keeps Flags, Type,
 * Persist, LastWritten (set to the time of writing, as Windows does), TargetName, UserName and
 * the credential blob; Comment, TargetAlias and attributes are not kept. Every Persist value is
 * kept in the file alike. A target name matches whatever its ASCII case. Strings are UTF-16
 * (WCHAR) as on Windows; errors are given in errno as Win32 codes (Mono's SetLastError reads it).
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <fcntl.h>
#include <unistd.h>

typedef uint16_t WCHAR;
typedef uint32_t DWORD;
typedef int BOOL;

typedef struct { DWORD dwLowDateTime, dwHighDateTime; } FILETIME;

typedef struct {
    DWORD Flags;
    DWORD Type;
    WCHAR *TargetName;
    WCHAR *Comment;
    FILETIME LastWritten;
    DWORD CredentialBlobSize;
    uint8_t *CredentialBlob;
    DWORD Persist;
    DWORD AttributeCount;
    void *Attributes;
    WCHAR *TargetAlias;
    WCHAR *UserName;
} CREDENTIALW;

#define ERROR_INVALID_DATA 13
#define ERROR_WRITE_FAULT 29
#define ERROR_INVALID_PARAMETER 87
#define ERROR_NOT_FOUND 1168

/* One record in the file: this header, then the target name and user name (UTF-16, no NUL) and
 * the blob, padded to a multiple of 8 bytes so that the next header is aligned. */
typedef struct {
    DWORD flags, type, persist, target_len, user_len, blob_size;
    uint64_t last_written;
} record;

static size_t record_size(const record *r)
{
    return (sizeof *r + ((size_t)r->target_len + r->user_len) * sizeof(WCHAR) + r->blob_size + 7) & ~(size_t)7;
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

static size_t wlen(const WCHAR *s)
{
    size_t n = 0;
    while (s && s[n])
        n++;
    return n;
}

static WCHAR lower(WCHAR c)
{
    return c >= 'A' && c <= 'Z' ? c + 32 : c;
}

static int same_target(const WCHAR *a, size_t a_len, const WCHAR *b, size_t b_len)
{
    if (a_len != b_len)
        return 0;
    for (size_t i = 0; i < a_len; i++)
        if (lower(a[i]) != lower(b[i]))
            return 0;
    return 1;
}

/* Finds the record of this target and type at or after *offset; returns it (or NULL at the end or
 * on a broken file, then errno says which) and moves *offset past it. */
static const record *next(const uint8_t *data, size_t size, size_t *offset)
{
    const record *r;
    if (*offset == size) {
        errno = ERROR_NOT_FOUND;
        return NULL;
    }
    r = (const record *)(data + *offset);
    if (size - *offset < sizeof *r || size - *offset < record_size(r)) {
        errno = ERROR_INVALID_DATA;
        return NULL;
    }
    *offset += record_size(r);
    return r;
}

static int matches(const record *r, const WCHAR *target, DWORD type)
{
    return r->type == type && same_target((const WCHAR *)(r + 1), r->target_len, target, wlen(target));
}

BOOL CredReadW(const WCHAR *TargetName, DWORD Type, DWORD Flags, CREDENTIALW **Credential)
{
    size_t size, offset = 0;
    uint8_t *data = load(&size);
    const record *r;
    (void)Flags;
    while ((r = next(data, size, &offset)) && !matches(r, TargetName, Type))
        ;
    if (!r) {
        int error = errno;
        free(data);
        errno = error;
        return 0;
    }

    /* One block, freed by CredFree: the structure, then the strings with their NULs, then the blob. */
    size_t target_len = r->target_len, user_len = r->user_len;
    CREDENTIALW *c = calloc(1, sizeof *c + (target_len + user_len + 2) * sizeof(WCHAR) + r->blob_size);
    const WCHAR *strings = (const WCHAR *)(r + 1);
    c->Flags = r->flags;
    c->Type = r->type;
    c->Persist = r->persist;
    c->LastWritten.dwLowDateTime = (DWORD)r->last_written;
    c->LastWritten.dwHighDateTime = (DWORD)(r->last_written >> 32);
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
    char buf[4096], tmp[4200];
    const char *path = store_path(buf, sizeof buf);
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

    /* Writes the records of other targets, then this one, to a new file that replaces the old. */
    data = load(&size);
    snprintf(tmp, sizeof tmp, "%s.%d.tmp", path, (int)getpid());
    /* Only the user may read the store: it holds passwords. */
    if ((fd = open(tmp, O_WRONLY | O_CREAT | O_TRUNC, 0600)) < 0 || !(f = fdopen(fd, "wb"))) {
        if (fd >= 0)
            close(fd);
        free(data);
        errno = ERROR_WRITE_FAULT;
        return 0;
    }
    for (start = 0; (r = next(data, size, &offset)); start = offset)
        if (!matches(r, Credential->TargetName, Credential->Type))
            fwrite(data + start, 1, offset - start, f);
    free(data);

    /* FILETIME: 100-ns intervals since 1601-01-01 UTC. */
    struct timespec now;
    clock_gettime(CLOCK_REALTIME, &now);
    record n = {
        .flags = Credential->Flags, .type = Credential->Type, .persist = Credential->Persist,
        .target_len = wlen(Credential->TargetName), .user_len = wlen(Credential->UserName),
        .blob_size = Credential->CredentialBlobSize,
        .last_written = (uint64_t)now.tv_sec * 10000000 + now.tv_nsec / 100 + 116444736000000000ULL,
    };
    static const char padding[8];
    fwrite(&n, sizeof n, 1, f);
    fwrite(Credential->TargetName, sizeof(WCHAR), n.target_len, f);
    fwrite(Credential->UserName, sizeof(WCHAR), n.user_len, f);
    fwrite(Credential->CredentialBlob, 1, n.blob_size, f);
    fwrite(padding, 1, (8 - (n.target_len + n.user_len) * sizeof(WCHAR) - n.blob_size) & 7, f);
    if (fclose(f) != 0 || rename(tmp, path) != 0) {
        remove(tmp);
        errno = ERROR_WRITE_FAULT;
        return 0;
    }
    return 1;
}

void CredFree(void *Buffer)
{
    free(Buffer);
}
