/*
 * Stand-in for the Windows API functions that Talsaro calls through P/Invoke
 * (kernel32 INI profile functions, advapi32 registry reads), for Mono on Linux.
 * Mono resolves [DllImport("kernel32")] / ("advapi32") to libkernel32.so /
 * libadvapi32.so beside the assemblies; both are built from this file.
 *
 * Entry points carry the A (UTF-8 strings, Mono's ANSI) and W (UTF-16) suffixes,
 * so that Mono picks the one that matches the declaration's CharSet; the plain
 * names (at the end) are the A functions, as Mono binds ANSI declarations to them.
 * INI files are read and written as bytes, as Windows does: lines that are not
 * touched keep their bytes. Registry values are read from Mono's own registry
 * store (values.xml per key folder), so that what Microsoft.Win32.Registry
 * writes, RegQueryValueEx reads.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/stat.h>

typedef uint16_t WCHAR;
typedef uint32_t DWORD;

/* ---------- text helpers ---------- */

static char *wide_to_utf8(const WCHAR *w)
{
    if (w == NULL) return NULL;
    size_t n = 0;
    while (w[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        }
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* Converts len bytes of UTF-8 (NULs kept) to UTF-16; returns the unit count. */
static size_t utf8_to_wide(const char *s, size_t len, WCHAR *out)
{
    const unsigned char *u = (const unsigned char *)s;
    size_t i = 0, n = 0;
    while (i < len) {
        uint32_t c = u[i];
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra) c &= (0x3F >> extra);
        i++;
        for (int k = 0; k < extra && i < len; k++, i++) c = (c << 6) | (u[i] & 0x3F);
        if (c >= 0x10000) {
            c -= 0x10000;
            out[n++] = 0xD800 + (c >> 10);
            out[n++] = 0xDC00 + (c & 0x3FF);
        } else {
            out[n++] = (WCHAR)c;
        }
    }
    return n;
}

/* ---------- INI files ---------- */

typedef struct { char *data; size_t len; } Buf;

static Buf read_file(const char *path)
{
    Buf b = { NULL, 0 };
    FILE *f = fopen(path, "rb");
    if (!f) return b;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    b.data = malloc(n + 1);
    b.len = fread(b.data, 1, n, f);
    b.data[b.len] = 0;
    fclose(f);
    return b;
}

/* One line of the file: [start, end) without the line break, trimmed bounds too. */
typedef struct { size_t start, end, next; const char *t0, *t1; } Line;

static int next_line(const Buf *b, size_t pos, Line *l)
{
    if (pos >= b->len) return 0;
    size_t e = pos;
    while (e < b->len && b->data[e] != '\n' && b->data[e] != '\r') e++;
    l->start = pos;
    l->end = e;
    if (e < b->len && b->data[e] == '\r') e++;
    if (e < b->len && b->data[e] == '\n') e++;
    l->next = e;
    l->t0 = b->data + l->start;
    l->t1 = b->data + l->end;
    if (pos == 0 && l->t1 - l->t0 >= 3 && memcmp(l->t0, "\xEF\xBB\xBF", 3) == 0) l->t0 += 3;
    while (l->t0 < l->t1 && isspace((unsigned char)*l->t0)) l->t0++;
    while (l->t1 > l->t0 && isspace((unsigned char)l->t1[-1])) l->t1--;
    return 1;
}

static int span_equals(const char *a0, const char *a1, const char *s)
{
    size_t n = strlen(s);
    return (size_t)(a1 - a0) == n && strncasecmp(a0, s, n) == 0;
}

/* Section header "[name]": returns 1 and the trimmed name bounds. */
static int is_section(const Line *l, const char **n0, const char **n1)
{
    if (l->t0 >= l->t1 || *l->t0 != '[') return 0;
    const char *close = memchr(l->t0, ']', l->t1 - l->t0);
    if (!close) return 0;
    *n0 = l->t0 + 1;
    *n1 = close;
    while (*n0 < *n1 && isspace((unsigned char)**n0)) (*n0)++;
    while (*n1 > *n0 && isspace((unsigned char)(*n1)[-1])) (*n1)--;
    return 1;
}

/* "key = value": returns 1 and the trimmed key and value bounds. */
static int is_entry(const Line *l, const char **k0, const char **k1, const char **v0, const char **v1)
{
    if (l->t0 >= l->t1 || *l->t0 == ';' || *l->t0 == '[') return 0;
    const char *eq = memchr(l->t0, '=', l->t1 - l->t0);
    *k0 = l->t0;
    *k1 = eq ? eq : l->t1;
    while (*k1 > *k0 && isspace((unsigned char)(*k1)[-1])) (*k1)--;
    *v0 = eq ? eq + 1 : l->t1;
    *v1 = l->t1;
    while (*v0 < *v1 && isspace((unsigned char)**v0)) (*v0)++;
    return 1;
}

typedef struct { char *data; size_t len, cap; } Out;

static void out_add(Out *o, const char *s, size_t n)
{
    if (o->len + n + 2 > o->cap) {
        o->cap = (o->len + n + 2) * 2;
        o->data = realloc(o->data, o->cap);
    }
    memcpy(o->data + o->len, s, n);
    o->len += n;
}

/*
 * Builds the answer of GetPrivateProfileString: with section NULL the section
 * names, with key NULL the keys of the section, each ended by NUL (list = 1);
 * else the value (quotes removed) or the default. Returns 1 when found.
 */
static int ini_query(const char *section, const char *key, const char *file, int whole_section, Out *o, int *list)
{
    Buf b = read_file(file);
    Line l;
    size_t pos = 0;
    int in = 0, found = 0;
    const char *n0, *n1, *k0, *k1, *v0, *v1;
    *list = section == NULL || key == NULL || whole_section;
    while (b.data && next_line(&b, pos, &l)) {
        pos = l.next;
        if (is_section(&l, &n0, &n1)) {
            in = section != NULL && span_equals(n0, n1, section);
            if (section == NULL) { out_add(o, n0, n1 - n0); out_add(o, "", 1); found = 1; }
            continue;
        }
        if (!in || !is_entry(&l, &k0, &k1, &v0, &v1)) continue;
        found = 1;
        if (whole_section) {
            out_add(o, l.t0, l.t1 - l.t0);
            out_add(o, "", 1);
        } else if (key == NULL) {
            out_add(o, k0, k1 - k0);
            out_add(o, "", 1);
        } else if (span_equals(k0, k1, key)) {
            if (v1 - v0 >= 2 && (*v0 == '"' || *v0 == '\'') && v1[-1] == *v0) { v0++; v1--; }
            out_add(o, v0, v1 - v0);
            free(b.data);
            return 1;
        }
    }
    free(b.data);
    return *list ? found : 0;
}

/* Copies an answer into the caller's buffer as Windows does; returns the count copied. */
static DWORD copy_answer(const Out *o, int list, void *buf, DWORD size, int wide)
{
    if (buf == NULL || size == 0) return 0;
    size_t n = o->len;
    WCHAR *w = NULL;
    if (wide) {
        w = malloc((n + 1) * 2 * sizeof(WCHAR));
        n = utf8_to_wide(o->data ? o->data : "", n, w);
    }
    DWORD r;
    if (!list) {
        r = n < size ? (DWORD)n : size - 1;
        if (wide) { memcpy(buf, w, r * 2); ((WCHAR *)buf)[r] = 0; }
        else { memcpy(buf, o->data, r); ((char *)buf)[r] = 0; }
    } else if (size < 2) {
        r = 0;
        if (wide) ((WCHAR *)buf)[0] = 0; else ((char *)buf)[0] = 0;
    } else if (n + 1 <= size) {
        r = (DWORD)n;
        if (wide) { memcpy(buf, w, n * 2); ((WCHAR *)buf)[n] = 0; }
        else { memcpy(buf, o->data, n); ((char *)buf)[n] = 0; }
    } else {
        r = size - 2;
        if (wide) { memcpy(buf, w, r * 2); ((WCHAR *)buf)[r] = 0; ((WCHAR *)buf)[r + 1] = 0; }
        else { memcpy(buf, o->data, r); ((char *)buf)[r] = 0; ((char *)buf)[r + 1] = 0; }
    }
    free(w);
    return r;
}

static DWORD get_string(const char *section, const char *key, const char *def, void *buf, DWORD size, const char *file, int whole_section, int wide)
{
    Out o = { NULL, 0, 0 };
    int list;
    if (!ini_query(section, key, file, whole_section, &o, &list) && !list) {
        o.len = 0;
        if (def) {
            size_t n = strlen(def);
            while (n > 0 && isspace((unsigned char)def[n - 1])) n--;
            out_add(&o, def, n);
        }
    }
    DWORD r = copy_answer(&o, list, buf, size, wide);
    free(o.data);
    return r;
}

static int get_int(const char *section, const char *key, int def, const char *file)
{
    Out o = { NULL, 0, 0 };
    int list, r = def;
    if (section && key && ini_query(section, key, file, 0, &o, &list)) {
        out_add(&o, "", 1);
        char *end;
        long v = strtol(o.data, &end, 10);
        r = end == o.data ? 0 : (int)v;
    }
    free(o.data);
    return r;
}

static void out_line(Out *o, const char *k, const char *v)
{
    out_add(o, k, strlen(k));
    out_add(o, "=", 1);
    out_add(o, v, strlen(v));
    out_add(o, "\r\n", 2);
}

/* Writes (value), deletes a key (value NULL) or a section (key NULL). */
static int write_string(const char *section, const char *key, const char *value, const char *file)
{
    if (section == NULL || file == NULL) return 0;
    Buf b = read_file(file);
    Out o = { NULL, 0, 0 };
    Line l;
    size_t pos = 0, n = 0, cap = 64;
    Line *lines = malloc(cap * sizeof(Line));
    while (b.data && next_line(&b, pos, &l)) {
        if (n == cap) lines = realloc(lines, (cap *= 2) * sizeof(Line));
        lines[n++] = l;
        pos = l.next;
    }
    const char *n0, *n1, *k0, *k1, *v0, *v1;
    long hs = -1, he = (long)n, last = -1, hit = -1;
    for (size_t i = 0; i < n; i++) {
        if (is_section(&lines[i], &n0, &n1)) {
            if (hs >= 0) { he = (long)i; break; }
            if (span_equals(n0, n1, section)) hs = last = (long)i;
        } else if (hs >= 0 && is_entry(&lines[i], &k0, &k1, &v0, &v1)) {
            last = (long)i;
            if (key && hit < 0 && span_equals(k0, k1, key)) hit = (long)i;
        }
    }
    for (size_t i = 0; i < n; i++) {
        l = lines[i];
        int skip = (key == NULL && hs >= 0 && (long)i >= hs && (long)i < he) || ((long)i == hit);
        if (!skip) {
            out_add(&o, b.data + l.start, l.next - l.start);
            if (l.next == l.end) out_add(&o, "\r\n", 2);
        }
        if ((long)i == hit && value) {
            is_entry(&l, &k0, &k1, &v0, &v1);
            out_add(&o, b.data + l.start, k1 - (b.data + l.start));
            out_add(&o, "=", 1);
            out_add(&o, value, strlen(value));
            out_add(&o, "\r\n", 2);
        }
        if ((long)i == last && hit < 0 && key && value) out_line(&o, key, value);
    }
    if (hs < 0 && key && value) {
        out_add(&o, "[", 1);
        out_add(&o, section, strlen(section));
        out_add(&o, "]\r\n", 3);
        out_line(&o, key, value);
    }
    free(lines);
    free(b.data);
    FILE *f = fopen(file, "wb");
    if (!f) { free(o.data); return 0; }
    if (o.len) fwrite(o.data, 1, o.len, f);
    fclose(f);
    free(o.data);
    return 1;
}

/* ---------- exported INI functions ---------- */

DWORD GetPrivateProfileStringA(const char *s, const char *k, const char *d, char *buf, DWORD size, const char *f)
{
    return get_string(s, k, d, buf, size, f, 0, 0);
}

DWORD GetPrivateProfileStringW(const WCHAR *s, const WCHAR *k, const WCHAR *d, WCHAR *buf, DWORD size, const WCHAR *f)
{
    char *s8 = wide_to_utf8(s), *k8 = wide_to_utf8(k), *d8 = wide_to_utf8(d), *f8 = wide_to_utf8(f);
    DWORD r = get_string(s8, k8, d8, buf, size, f8, 0, 1);
    free(s8); free(k8); free(d8); free(f8);
    return r;
}

DWORD GetPrivateProfileSectionNamesA(char *buf, DWORD size, const char *f)
{
    return get_string(NULL, NULL, NULL, buf, size, f, 0, 0);
}

DWORD GetPrivateProfileSectionNamesW(WCHAR *buf, DWORD size, const WCHAR *f)
{
    char *f8 = wide_to_utf8(f);
    DWORD r = get_string(NULL, NULL, NULL, buf, size, f8, 0, 1);
    free(f8);
    return r;
}

DWORD GetPrivateProfileSectionA(const char *s, char *buf, DWORD size, const char *f)
{
    return get_string(s, NULL, NULL, buf, size, f, 1, 0);
}

DWORD GetPrivateProfileSectionW(const WCHAR *s, WCHAR *buf, DWORD size, const WCHAR *f)
{
    char *s8 = wide_to_utf8(s), *f8 = wide_to_utf8(f);
    DWORD r = get_string(s8, NULL, NULL, buf, size, f8, 1, 1);
    free(s8); free(f8);
    return r;
}

int GetPrivateProfileIntA(const char *s, const char *k, int d, const char *f)
{
    return get_int(s, k, d, f);
}

int GetPrivateProfileIntW(const WCHAR *s, const WCHAR *k, int d, const WCHAR *f)
{
    char *s8 = wide_to_utf8(s), *k8 = wide_to_utf8(k), *f8 = wide_to_utf8(f);
    int r = get_int(s8, k8, d, f8);
    free(s8); free(k8); free(f8);
    return r;
}

int WritePrivateProfileStringA(const char *s, const char *k, const char *v, const char *f)
{
    return write_string(s, k, v, f);
}

int WritePrivateProfileStringW(const WCHAR *s, const WCHAR *k, const WCHAR *v, const WCHAR *f)
{
    char *s8 = wide_to_utf8(s), *k8 = wide_to_utf8(k), *v8 = wide_to_utf8(v), *f8 = wide_to_utf8(f);
    int r = write_string(s8, k8, v8, f8);
    free(s8); free(k8); free(v8); free(f8);
    return r;
}

/* ---------- registry (read side, on Mono's store) ---------- */

#define HKEY_CURRENT_USER_ID  ((uintptr_t)0x80000001u)
#define HKEY_LOCAL_MACHINE_ID ((uintptr_t)0x80000002u)
#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_MORE_DATA 234
#define REG_SZ 1
#define REG_EXPAND_SZ 2
#define REG_BINARY 3
#define REG_DWORD 4
#define REG_MULTI_SZ 7
#define REG_QWORD 11

typedef struct { char path[4096]; } RegKey;

static int is_dir(const char *p)
{
    struct stat st;
    return stat(p, &st) == 0 && S_ISDIR(st.st_mode);
}

/* The folder of a handle: Mono keeps LocalMachine in /etc/mono/registry when it may write there. */
static int is_predefined(uintptr_t h)
{
    uint64_t v = (uint64_t)h;
    return (v >> 32 == 0 || v >> 32 == 0xFFFFFFFFu) && (v & 0xFFFFFFF0u) == 0x80000000u;
}

static int key_path(uintptr_t h, char *out, size_t n)
{
    const char *home = getenv("HOME");
    if (is_predefined(h)) h &= 0xFFFFFFFFu;
    if (h == HKEY_LOCAL_MACHINE_ID) {
        if (access("/etc/mono/registry", W_OK) == 0 || is_dir("/etc/mono/registry/LocalMachine"))
            snprintf(out, n, "/etc/mono/registry/LocalMachine");
        else
            snprintf(out, n, "%s/.mono/registry/LocalMachine", home ? home : "");
    } else if (h == HKEY_CURRENT_USER_ID) {
        const char *custom = getenv("MONO_REGISTRY_PATH");
        if (custom) snprintf(out, n, "%s/CurrentUser", custom);
        else snprintf(out, n, "%s/.mono/registry/CurrentUser", home ? home : "");
    } else if (h != 0 && !is_predefined(h)) {
        snprintf(out, n, "%s", ((RegKey *)h)->path);
    } else {
        return 0;
    }
    return 1;
}

static long open_key(uintptr_t h, const char *sub, void **result)
{
    RegKey *k = malloc(sizeof(RegKey));
    if (!key_path(h, k->path, sizeof k->path)) { free(k); return ERROR_FILE_NOT_FOUND; }
    size_t n = strlen(k->path);
    if (sub && *sub && n + 1 < sizeof k->path) {
        k->path[n++] = '/';
        for (const char *p = sub; *p && n + 1 < sizeof k->path; p++)
            k->path[n++] = *p == '\\' ? '/' : (char)tolower((unsigned char)*p);
        k->path[n] = 0;
    }
    if (!is_dir(k->path)) { free(k); return ERROR_FILE_NOT_FOUND; }
    *result = k;
    return ERROR_SUCCESS;
}

static void xml_unescape(char *s)
{
    static const char *ent[][2] = { { "&lt;", "<" }, { "&gt;", ">" }, { "&quot;", "\"" }, { "&apos;", "'" }, { "&amp;", "&" } };
    char *r = s, *w = s;
    while (*r) {
        int hit = 0;
        if (*r == '&') {
            for (int i = 0; i < 5; i++) {
                size_t n = strlen(ent[i][0]);
                if (strncmp(r, ent[i][0], n) == 0) { *w++ = ent[i][1][0]; r += n; hit = 1; break; }
            }
        }
        if (!hit) *w++ = *r++;
    }
    *w = 0;
}

/* Finds <value name="..." type="...">text</value> in the key's values.xml. */
static int find_value(const char *dir, const char *name, char *type, size_t tn, char **text)
{
    char file[4200];
    snprintf(file, sizeof file, "%s/values.xml", dir);
    Buf b = read_file(file);
    if (!b.data) return 0;
    char *p = b.data;
    while ((p = strstr(p, "<value ")) != NULL) {
        char *end = strchr(p, '>');
        if (!end) break;
        *end = 0;
        char *na = strstr(p, "name=\""), *ty = strstr(p, "type=\"");
        char vname[1024] = "", vtype[64] = "";
        if (na) { na += 6; char *q = strchr(na, '"'); if (q) { snprintf(vname, sizeof vname, "%.*s", (int)(q - na), na); xml_unescape(vname); } }
        if (ty) { ty += 6; char *q = strchr(ty, '"'); if (q) snprintf(vtype, sizeof vtype, "%.*s", (int)(q - ty), ty); }
        int self_closed = end > p && end[-1] == '/';
        char *body = end + 1;
        char *close = self_closed ? body : strstr(body, "</value>");
        if (!close) break;
        if (strcasecmp(vname, name ? name : "") == 0) {
            *text = malloc(close - body + 1);
            memcpy(*text, body, close - body);
            (*text)[close - body] = 0;
            xml_unescape(*text);
            snprintf(type, tn, "%s", vtype);
            free(b.data);
            return 1;
        }
        p = close;
    }
    free(b.data);
    return 0;
}

static long query_value(void *h, const char *name, DWORD *type, unsigned char *data, DWORD *cb, int wide)
{
    char dir[4096], vtype[64];
    char *text = NULL;
    if (!key_path((uintptr_t)h, dir, sizeof dir) || !find_value(dir, name, vtype, sizeof vtype, &text))
        return ERROR_FILE_NOT_FOUND;
    unsigned char *val;
    size_t n;
    DWORD t;
    if (strcmp(vtype, "int") == 0 || strcmp(vtype, "qword") == 0) {
        int q = vtype[0] == 'q';
        t = q ? REG_QWORD : REG_DWORD;
        long long v = strtoll(text, NULL, 10);
        n = q ? 8 : 4;
        val = malloc(8);
        memcpy(val, &v, n);
    } else if (strcmp(vtype, "binary") == 0) {
        /* base64 */
        static const char *tab = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
        t = REG_BINARY;
        val = malloc(strlen(text) + 1);
        n = 0;
        unsigned acc = 0; int bits = 0;
        for (char *p = text; *p; p++) {
            const char *c = strchr(tab, *p);
            if (!c || *p == 0) continue;
            acc = (acc << 6) | (unsigned)(c - tab); bits += 6;
            if (bits >= 8) { bits -= 8; val[n++] = (unsigned char)(acc >> bits); }
        }
    } else {
        t = strcmp(vtype, "expand") == 0 ? REG_EXPAND_SZ : REG_SZ;
        size_t len = strlen(text) + 1;
        if (wide) {
            val = malloc(len * 2 * sizeof(WCHAR));
            n = utf8_to_wide(text, len, (WCHAR *)val) * 2;
        } else {
            val = (unsigned char *)strdup(text);
            n = len;
        }
    }
    free(text);
    if (type) *type = t;
    long r = ERROR_SUCCESS;
    if (cb) {
        if (data && *cb < n) r = ERROR_MORE_DATA;
        else if (data) memcpy(data, val, n);
        *cb = (DWORD)n;
    }
    free(val);
    return r;
}

long RegOpenKeyExA(void *h, const char *sub, DWORD opt, DWORD sam, void **result)
{
    return open_key((uintptr_t)h, sub, result);
}

long RegOpenKeyExW(void *h, const WCHAR *sub, DWORD opt, DWORD sam, void **result)
{
    char *s8 = wide_to_utf8(sub);
    long r = open_key((uintptr_t)h, s8, result);
    free(s8);
    return r;
}

long RegQueryValueExA(void *h, const char *name, DWORD *reserved, DWORD *type, unsigned char *data, DWORD *cb)
{
    return query_value(h, name, type, data, cb, 0);
}

long RegQueryValueExW(void *h, const WCHAR *name, DWORD *reserved, DWORD *type, unsigned char *data, DWORD *cb)
{
    char *n8 = wide_to_utf8(name);
    long r = query_value(h, n8, type, data, cb, 1);
    free(n8);
    return r;
}

long RegCloseKey(void *h)
{
    if (h != NULL && !is_predefined((uintptr_t)h)) free(h);
    return ERROR_SUCCESS;
}

/* Plain names: Mono binds an ANSI declaration to the exact name. */
DWORD GetPrivateProfileString(const char *s, const char *k, const char *d, char *buf, DWORD size, const char *f) __attribute__((alias("GetPrivateProfileStringA")));
DWORD GetPrivateProfileSectionNames(char *buf, DWORD size, const char *f) __attribute__((alias("GetPrivateProfileSectionNamesA")));
DWORD GetPrivateProfileSection(const char *s, char *buf, DWORD size, const char *f) __attribute__((alias("GetPrivateProfileSectionA")));
int GetPrivateProfileInt(const char *s, const char *k, int d, const char *f) __attribute__((alias("GetPrivateProfileIntA")));
int WritePrivateProfileString(const char *s, const char *k, const char *v, const char *f) __attribute__((alias("WritePrivateProfileStringA")));
long RegOpenKeyEx(void *h, const char *sub, DWORD opt, DWORD sam, void **result) __attribute__((alias("RegOpenKeyExA")));
long RegQueryValueEx(void *h, const char *name, DWORD *reserved, DWORD *type, unsigned char *data, DWORD *cb) __attribute__((alias("RegQueryValueExA")));
