/*
 * Stand-in for Windows' netapi32 (NetServerEnum, NetServerGetInfo, NetApiBufferFree) on hosts
 * that have no browse master to ask. It reads the browse list from the text file named by the
 * environment variable NETAPI32_BROWSE_LIST, in Samba's browse.dat layout, one entry a line:
 *     "NAME" <type bits in hex> "COMMENT" "DOMAIN"
 * A workgroup's own line has the SV_TYPE_DOMAIN_ENUM bit (0x80000000) in its type.
 * Entries are laid out as SERVER_INFO_100/101 are on a 64-bit process; strings are UTF-16.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define SV_TYPE_ALL 0xFFFFFFFFu
#define SV_TYPE_DOMAIN_ENUM 0x80000000u
#define PLATFORM_ID_NT 500
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_LEVEL 124
#define NERR_InvalidComputer 2351

typedef uint16_t wchar16;

typedef struct { uint32_t platform_id; wchar16 *name; } SERVER_INFO_100;
typedef struct {
    uint32_t platform_id; wchar16 *name;
    uint32_t version_major, version_minor, type; wchar16 *comment;
} SERVER_INFO_101;

typedef struct { char name[64]; uint32_t type; char comment[256]; char domain[64]; } entry;

/* Copies the next "quoted" field of *p into out. */
static int quoted(char **p, char *out, size_t size)
{
    char *s = strchr(*p, '"'), *e;
    if (!s || !(e = strchr(s + 1, '"'))) return 0;
    size_t n = (size_t)(e - s - 1) < size - 1 ? (size_t)(e - s - 1) : size - 1;
    memcpy(out, s + 1, n);
    out[n] = 0;
    *p = e + 1;
    return 1;
}

/* Reads the whole list; returns the number of entries, or -1 when the file can't be read. */
static int load(entry **list)
{
    const char *path = getenv("NETAPI32_BROWSE_LIST");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[1024];
    int n = 0, cap = 16;
    if (!f) return -1;
    *list = malloc(cap * sizeof(entry));
    while (fgets(line, sizeof line, f)) {
        entry e;
        char *p = line;
        if (!quoted(&p, e.name, sizeof e.name)) continue;
        e.type = (uint32_t)strtoul(p, &p, 16);
        if (!quoted(&p, e.comment, sizeof e.comment)) e.comment[0] = 0;
        if (!quoted(&p, e.domain, sizeof e.domain)) e.domain[0] = 0;
        if (n == cap) *list = realloc(*list, (cap *= 2) * sizeof(entry));
        (*list)[n++] = e;
    }
    fclose(f);
    return n;
}

/* UTF-8 to UTF-16; returns the number of units written, the terminating zero included. */
static size_t utf16(const char *s, wchar16 *out)
{
    const unsigned char *u = (const unsigned char *)s;
    size_t n = 0;
    while (*u) {
        uint32_t c = *u++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- && (*u & 0xC0) == 0x80) c = (c << 6) | (*u++ & 0x3F);
        if (c >= 0x10000) {
            c -= 0x10000;
            if (out) { out[n] = 0xD800 | (c >> 10); out[n + 1] = 0xDC00 | (c & 0x3FF); }
            n += 2;
        } else {
            if (out) out[n] = (wchar16)c;
            n++;
        }
    }
    if (out) out[n] = 0;
    return n + 1;
}

/* UTF-16 to UTF-8, cut to size. */
static void narrow(const wchar16 *w, char *out, size_t size)
{
    size_t o = 0;
    for (; w && *w && o + 4 < size; w++) {
        uint32_t c = *w;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | c >> 6; out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | c >> 12; out[o++] = 0x80 | (c >> 6 & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | c >> 18; out[o++] = 0x80 | (c >> 12 & 0x3F); out[o++] = 0x80 | (c >> 6 & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

/* Fills one buffer with the fixed-size entries followed by their strings. */
static void *pack(entry **sel, int n, uint32_t level)
{
    size_t fixed = level == 100 ? sizeof(SERVER_INFO_100) : sizeof(SERVER_INFO_101);
    size_t strings = 0;
    for (int i = 0; i < n; i++)
        strings += (utf16(sel[i]->name, NULL) + utf16(sel[i]->comment, NULL)) * sizeof(wchar16);
    char *buf = calloc(1, fixed * n + strings + 1);
    wchar16 *str = (wchar16 *)(buf + fixed * n);
    for (int i = 0; i < n; i++) {
        wchar16 *name = str;
        str += utf16(sel[i]->name, str);
        if (level == 100) {
            SERVER_INFO_100 *si = (SERVER_INFO_100 *)buf + i;
            si->platform_id = PLATFORM_ID_NT;
            si->name = name;
        } else {
            SERVER_INFO_101 *si = (SERVER_INFO_101 *)buf + i;
            si->platform_id = PLATFORM_ID_NT;
            si->name = name;
            si->type = sel[i]->type;
            si->comment = str;
            str += utf16(sel[i]->comment, str);
        }
    }
    return buf;
}

int NetServerEnum(const wchar16 *servername, uint32_t level, void **bufptr, uint32_t prefmaxlen,
                  uint32_t *entriesread, uint32_t *totalentries, uint32_t servertype,
                  const wchar16 *domain, uint32_t *resume_handle)
{
    entry *list = NULL, **sel;
    char dom[64];
    int n, count = 0;
    (void)servername; (void)prefmaxlen; (void)resume_handle;
    *bufptr = NULL;
    *entriesread = *totalentries = 0;
    if (level != 100 && level != 101) return ERROR_INVALID_LEVEL;
    if ((n = load(&list)) < 0) return ERROR_FILE_NOT_FOUND;
    narrow(domain, dom, sizeof dom);
    int domains = (servertype & SV_TYPE_DOMAIN_ENUM) && servertype != SV_TYPE_ALL;
    sel = malloc((n + 1) * sizeof(entry *));
    for (int i = 0; i < n; i++) {
        int isdomain = (list[i].type & SV_TYPE_DOMAIN_ENUM) != 0;
        if (domains ? isdomain
                    : !isdomain && (list[i].type & servertype) &&
                      (!domain || strcasecmp(dom, list[i].domain) == 0))
            sel[count++] = &list[i];
    }
    *bufptr = pack(sel, count, level);
    *entriesread = *totalentries = (uint32_t)count;
    free(sel);
    free(list);
    return 0;
}

int NetServerGetInfo(const wchar16 *servername, uint32_t level, void **bufptr)
{
    entry *list = NULL, *found = NULL;
    char name[64], *p = name;
    int n;
    *bufptr = NULL;
    if (level != 100 && level != 101) return ERROR_INVALID_LEVEL;
    if ((n = load(&list)) < 0) return ERROR_FILE_NOT_FOUND;
    narrow(servername, name, sizeof name);
    while (*p == '\\') p++;
    for (int i = 0; i < n && !found; i++)
        if (!(list[i].type & SV_TYPE_DOMAIN_ENUM) && strcasecmp(p, list[i].name) == 0)
            found = &list[i];
    if (found) *bufptr = pack(&found, 1, level);
    free(list);
    return found ? 0 : NERR_InvalidComputer;
}

int NetApiBufferFree(void *buffer)
{
    free(buffer);
    return 0;
}
