/*
 * kernel32.c - a stand-in for the Windows API functions GetPrivateProfileStringW and
 * WritePrivateProfileStringW, for running the tests under Mono on Linux. It is not shipped.
 *
 * IniFile reaches these through [DllImport("kernel32", CharSet = CharSet.Unicode)]. Mono loads
 * libkernel32.so from beside the test assembly and binds those imports to the ...W exports here,
 * so every string arrives as NUL-terminated UTF-16 (uint16_t; wchar_t is 4 bytes on Linux).
 *
 * Only what IniFile relies on is done:
 *   - the file holds UTF-8 text of "[section]" and "key=value" lines; a missing file is empty;
 *   - section and key names match ignoring ASCII case; whitespace around names and values is
 *     trimmed; the first section of a name is the one used;
 *   - a value is copied truncated to fit the buffer with its terminator;
 *   - a NULL section reads the list of section names, or returns size - 2 when it is cut short;
 *   - a NULL value deletes the key, a NULL key deletes the section.
 *
 * Build: gcc -shared -fPIC -O2 -o libkernel32.so kernel32.c
 */
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* One line of the file: where it lies in the text, and the name and value spans it holds. */
struct line {
    const char *text;
    size_t len;
    int header;             /* 1 for "[name]", 0 for anything else */
    const char *name;       /* section name or key, trimmed; NULL for other lines */
    size_t name_len;
    const char *value;      /* value of a key line, trimmed */
    size_t value_len;
};

struct ini {
    char *data;
    struct line *lines;
    size_t count;
};

/* A growing byte buffer for the text written back. */
struct buf {
    char *data;
    size_t len, cap;
    int failed;
};

static void buf_add(struct buf *b, const char *s, size_t n)
{
    if (b->failed || n == 0)
        return;
    if (b->len + n > b->cap) {
        size_t cap = b->cap ? b->cap : 256;
        while (cap < b->len + n)
            cap *= 2;
        char *p = realloc(b->data, cap);
        if (!p) {
            b->failed = 1;
            return;
        }
        b->data = p;
        b->cap = cap;
    }
    memcpy(b->data + b->len, s, n);
    b->len += n;
}

static void buf_add_line(struct buf *b, const char *s, size_t n)
{
    buf_add(b, s, n);
    buf_add(b, "\n", 1);
}

/* UTF-16 to a new NUL-terminated UTF-8 string; NULL in gives NULL out. An unpaired surrogate
 * becomes U+FFFD. */
static char *to_utf8(const uint16_t *s)
{
    if (!s)
        return NULL;
    size_t n = 0;
    while (s[n])
        n++;
    char *out = malloc(n * 3 + 1);      /* a UTF-16 unit never needs more than 3 bytes */
    if (!out)
        return NULL;
    char *o = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c <= 0xDBFF && s[i + 1] >= 0xDC00 && s[i + 1] <= 0xDFFF)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        else if (c >= 0xD800 && c <= 0xDFFF)
            c = 0xFFFD;
        if (c < 0x80) {
            *o++ = (char)c;
        } else if (c < 0x800) {
            *o++ = (char)(0xC0 | c >> 6);
            *o++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *o++ = (char)(0xE0 | c >> 12);
            *o++ = (char)(0x80 | (c >> 6 & 0x3F));
            *o++ = (char)(0x80 | (c & 0x3F));
        } else {
            *o++ = (char)(0xF0 | c >> 18);
            *o++ = (char)(0x80 | (c >> 12 & 0x3F));
            *o++ = (char)(0x80 | (c >> 6 & 0x3F));
            *o++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *o = '\0';
    return out;
}

/* n bytes of UTF-8 to UTF-16 at out, which has room for n units (never more are needed); no
 * terminator is added. Returns the number of units written. A malformed sequence becomes U+FFFD. */
static size_t to_utf16(const char *s, size_t n, uint16_t *out)
{
    const unsigned char *p = (const unsigned char *)s, *end = p + n;
    size_t k = 0;
    while (p < end) {
        uint32_t c = *p++;
        int more = c >= 0xF0 && c <= 0xF4 ? 3 : c >= 0xE0 ? 2 : c >= 0xC2 ? 1 : 0;
        if (c >= 0x80 && more == 0) {
            c = 0xFFFD;
        } else if (more) {
            c &= 0x3F >> more;
            for (int j = 0; j < more; j++) {
                if (p == end || (*p & 0xC0) != 0x80) {
                    c = 0xFFFD;
                    break;
                }
                c = c << 6 | (*p++ & 0x3F);
            }
        }
        if (c > 0x10FFFF)
            c = 0xFFFD;
        if (c >= 0x10000) {
            c -= 0x10000;
            out[k++] = (uint16_t)(0xD800 + (c >> 10));
            out[k++] = (uint16_t)(0xDC00 + (c & 0x3FF));
        } else {
            out[k++] = (uint16_t)c;
        }
    }
    return k;
}

static void trim(const char **s, size_t *n)
{
    while (*n && isspace((unsigned char)**s)) {
        (*s)++;
        (*n)--;
    }
    while (*n && isspace((unsigned char)(*s)[*n - 1]))
        (*n)--;
}

/* Does the span s of n bytes equal the NUL-terminated name, ignoring ASCII case and whitespace
 * around name? */
static int same_name(const char *s, size_t n, const char *name)
{
    size_t m = strlen(name);
    trim(&name, &m);
    return s && n == m && strncasecmp(s, name, n) == 0;
}

/* Finds the section name, or the key and value, in one line. */
static void parse_line(struct line *l)
{
    const char *s = l->text;
    size_t n = l->len;
    trim(&s, &n);
    l->header = 0;
    l->name = l->value = NULL;
    l->name_len = l->value_len = 0;
    if (n && s[0] == '[') {
        const char *close = memchr(s, ']', n);
        l->header = 1;
        l->name = s + 1;
        l->name_len = close ? (size_t)(close - s - 1) : n - 1;
        trim(&l->name, &l->name_len);
    } else {
        const char *eq = memchr(s, '=', n);
        if (eq) {
            l->name = s;
            l->name_len = (size_t)(eq - s);
            l->value = eq + 1;
            l->value_len = n - l->name_len - 1;
            trim(&l->name, &l->name_len);
            trim(&l->value, &l->value_len);
        }
    }
}

/* Reads the file; a missing file gives no lines. Returns 0 on any other failure. */
static int ini_load(struct ini *f, const char *path)
{
    f->data = NULL;
    f->lines = NULL;
    f->count = 0;

    size_t len = 0;
    FILE *fp = fopen(path, "rb");
    if (!fp && errno != ENOENT)
        return 0;
    if (fp) {
        struct buf b = {0};
        char chunk[4096];
        size_t got;
        while ((got = fread(chunk, 1, sizeof chunk, fp)) > 0)
            buf_add(&b, chunk, got);
        int err = ferror(fp);
        fclose(fp);
        if (err || b.failed) {
            free(b.data);
            return 0;
        }
        f->data = b.data;
        len = b.len;
    }

    size_t max = 1;
    for (size_t i = 0; i < len; i++)
        if (f->data[i] == '\n')
            max++;
    f->lines = malloc(max * sizeof *f->lines);
    if (!f->lines) {
        free(f->data);
        return 0;
    }

    const char *p = f->data, *end = f->data + len;
    while (p < end) {
        const char *nl = memchr(p, '\n', (size_t)(end - p));
        struct line *l = &f->lines[f->count++];
        l->text = p;
        l->len = nl ? (size_t)(nl - p) : (size_t)(end - p);
        parse_line(l);
        p = nl ? nl + 1 : end;
    }
    return 1;
}

static void ini_free(struct ini *f)
{
    free(f->data);
    free(f->lines);
}

/* Finds the first section named section: *first is its header's index (count when there is
 * none) and *end the index of the next header or the end. */
static void find_section(const struct ini *f, const char *section, size_t *first, size_t *end)
{
    size_t i = 0;
    while (i < f->count && !(f->lines[i].header && same_name(f->lines[i].name, f->lines[i].name_len, section)))
        i++;
    *first = i;
    if (i < f->count)
        i++;
    while (i < f->count && !f->lines[i].header)
        i++;
    *end = i;
}

/* The index of key's line within [first, end), or the line count when the key is not there. */
static size_t find_key(const struct ini *f, size_t first, size_t end, const char *key)
{
    for (size_t i = first; i < end; i++)
        if (!f->lines[i].header && same_name(f->lines[i].name, f->lines[i].name_len, key))
            return i;
    return f->count;
}

int GetPrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *deflt,
                             uint16_t *buffer, int size, const uint16_t *file)
{
    if (!buffer || size <= 0)
        return 0;
    buffer[0] = 0;

    char *path = to_utf8(file);
    char *sec = to_utf8(section);
    char *k = to_utf8(key);
    struct ini f;
    int result = 0;
    if (!path || (section && !sec) || (key && !k) || !ini_load(&f, path)) {
        free(path);
        free(sec);
        free(k);
        return 0;
    }

    if (!section) {
        /* Every section name, each with its terminator, and a final NUL. */
        size_t total = 0;
        for (size_t i = 0; i < f.count; i++)
            if (f.lines[i].header)
                total += f.lines[i].name_len + 1;
        uint16_t *list = malloc((total + 1) * sizeof *list);
        if (list) {
            size_t n = 0;
            for (size_t i = 0; i < f.count; i++) {
                if (f.lines[i].header) {
                    n += to_utf16(f.lines[i].name, f.lines[i].name_len, list + n);
                    list[n++] = 0;
                }
            }
            list[n] = 0;
            if (n + 1 <= (size_t)size) {
                memcpy(buffer, list, (n + 1) * sizeof *list);
                result = (int)n;
            } else if (size >= 2) {
                memcpy(buffer, list, (size_t)(size - 2) * sizeof *list);
                buffer[size - 2] = 0;
                buffer[size - 1] = 0;
                result = size - 2;
            }
            free(list);
        }
    } else {
        size_t first, end, i;
        const char *value = NULL;
        size_t value_len = 0;
        find_section(&f, sec, &first, &end);
        if (k && first < f.count && (i = find_key(&f, first + 1, end, k)) < f.count) {
            value = f.lines[i].value;
            value_len = f.lines[i].value_len;
        }

        uint16_t *text = NULL;
        size_t n = 0;
        if (value) {
            text = malloc((value_len + 1) * sizeof *text);
            if (text)
                n = to_utf16(value, value_len, text);
        } else if (deflt) {
            while (deflt[n])
                n++;
        }
        const uint16_t *from = value ? text : deflt;
        if (n > (size_t)size - 1)
            n = (size_t)size - 1;
        if (from)
            memcpy(buffer, from, n * sizeof *buffer);
        else
            n = 0;
        buffer[n] = 0;
        result = (int)n;
        free(text);
    }

    ini_free(&f);
    free(path);
    free(sec);
    free(k);
    return result;
}

long WritePrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *value,
                                const uint16_t *file)
{
    if (!section || !file)
        return 0;

    char *path = to_utf8(file);
    char *sec = to_utf8(section);
    char *k = to_utf8(key);
    char *v = to_utf8(value);
    struct ini f;
    long ok = 0;
    if (!path || !sec || (key && !k) || (value && !v) || !ini_load(&f, path)) {
        free(path);
        free(sec);
        free(k);
        free(v);
        return 0;
    }

    size_t first, end, i;
    find_section(&f, sec, &first, &end);
    int found = first < f.count;
    size_t keyline = found && k ? find_key(&f, first + 1, end, k) : f.count;
    int changed = 1;
    struct buf out = {0};

    if (!k) {
        /* Delete the section: its header and every line up to the next header. */
        changed = found;
        for (i = 0; i < f.count; i++)
            if (i < first || i >= end)
                buf_add_line(&out, f.lines[i].text, f.lines[i].len);
    } else if (!v) {
        /* Delete the key. */
        changed = keyline < f.count;
        for (i = 0; i < f.count; i++)
            if (i != keyline)
                buf_add_line(&out, f.lines[i].text, f.lines[i].len);
    } else {
        /* Replace the key's line, else add one after the last non-blank line of the section,
         * else add the section at the end. */
        size_t after = f.count;
        if (keyline == f.count && found) {
            after = first;
            for (i = first + 1; i < end; i++) {
                const char *s = f.lines[i].text;
                size_t n = f.lines[i].len;
                trim(&s, &n);
                if (n)
                    after = i;
            }
        }
        for (i = 0; i < f.count; i++) {
            if (i != keyline)
                buf_add_line(&out, f.lines[i].text, f.lines[i].len);
            if (i == keyline || i == after) {
                buf_add(&out, k, strlen(k));
                buf_add(&out, "=", 1);
                buf_add_line(&out, v, strlen(v));
            }
        }
        if (!found) {
            buf_add(&out, "[", 1);
            buf_add(&out, sec, strlen(sec));
            buf_add_line(&out, "]", 1);
            buf_add(&out, k, strlen(k));
            buf_add(&out, "=", 1);
            buf_add_line(&out, v, strlen(v));
        }
    }

    if (!changed) {
        ok = 1;
    } else if (!out.failed) {
        FILE *fp = fopen(path, "wb");
        if (fp) {
            ok = fwrite(out.data, 1, out.len, fp) == out.len;
            if (fclose(fp) != 0)
                ok = 0;
        }
    }

    free(out.data);
    ini_free(&f);
    free(path);
    free(sec);
    free(k);
    free(v);
    return ok;
}
