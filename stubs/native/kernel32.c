/* Stand-in for the two INI calls of Windows' kernel32 that SIIniFile imports
   (GetPrivateProfileString, WritePrivateProfileString), working on INI text files:
   "[section]" and "key=value" lines, names matched without case, values trimmed. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *s = malloc(n + 1);
    s[fread(s, 1, n, f)] = 0;
    fclose(f);
    return s;
}

/* Trims the span [*b, *e) in place. */
static void trim(const char **b, const char **e)
{
    while (*b < *e && isspace((unsigned char)**b)) (*b)++;
    while (*e > *b && isspace((unsigned char)(*e)[-1])) (*e)--;
}

static int same(const char *b, const char *e, const char *name)
{
    size_t n = strlen(name);
    return (size_t)(e - b) == n && strncasecmp(b, name, n) == 0;
}

/* Walks the lines of text. For the key of the section it sets *val_b and *val_e to the trimmed
   value and *line_b and *line_e to its line; *sec_end is where the section's last non-blank line
   ends (NULL when the section is missing). Returns 1 when the key is found. */
static int find(const char *text, const char *section, const char *key,
                const char **line_b, const char **line_e, const char **val_b, const char **val_e,
                const char **sec_end)
{
    int in_section = 0;
    *sec_end = NULL;
    for (const char *p = text; *p; ) {
        const char *eol = strchr(p, '\n');
        const char *next = eol ? eol + 1 : p + strlen(p);
        const char *b = p, *e = eol ? eol : next;
        trim(&b, &e);
        if (b < e && *b == '[') {
            const char *nb = b + 1, *ne = e;
            if (ne > nb && ne[-1] == ']') ne--;
            trim(&nb, &ne);
            in_section = same(nb, ne, section);
            if (in_section) *sec_end = next;
        } else if (in_section && b < e) {
            *sec_end = next;
            const char *eq = memchr(b, '=', e - b);
            if (eq) {
                const char *kb = b, *ke = eq, *vb = eq + 1, *ve = e;
                trim(&kb, &ke);
                trim(&vb, &ve);
                if (same(kb, ke, key)) {
                    *line_b = p; *line_e = next; *val_b = vb; *val_e = ve;
                    return 1;
                }
            }
        }
        p = next;
    }
    return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    const char *lb, *le, *vb, *ve, *se;
    char *text = path ? read_all(path) : NULL;
    if (!def) def = "";
    if (text && section && key && find(text, section, key, &lb, &le, &vb, &ve, &se)) {
        def = vb;
    } else {
        ve = def + strlen(def);
    }
    int n = 0;
    if (size > 0) {
        n = (int)(ve - def);
        if (n > size - 1) n = size - 1;
        memcpy(ret, def, n);
        ret[n] = 0;
    }
    free(text);
    return n;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value,
                              const char *path)
{
    const char *lb, *le, *vb, *ve, *se;
    if (!section || !key || !path) return 0;
    char *text = read_all(path);
    if (!text) text = calloc(1, 1);
    size_t len = strlen(text);
    char *line = malloc(strlen(key) + (value ? strlen(value) : 0) + strlen(section) + 16);
    const char *cut_b, *cut_e;
    if (find(text, section, key, &lb, &le, &vb, &ve, &se)) {
        cut_b = lb; cut_e = le;           /* replace (or, with a null value, drop) the line */
        sprintf(line, value ? "%s=%s\n" : "", key, value);
    } else if (se) {
        cut_b = cut_e = se;               /* add the key at the end of its section */
        sprintf(line, value ? "%s%s=%s\n" : "", se[-1] == '\n' ? "" : "\n", key, value);
    } else {
        cut_b = cut_e = text + len;       /* add the section at the end of the file */
        sprintf(line, value ? "%s[%s]\n%s=%s\n" : "",
                len && text[len - 1] != '\n' ? "\n" : "", section, key, value);
    }
    FILE *f = fopen(path, "wb");
    int ok = 0;
    if (f) {
        fwrite(text, 1, cut_b - text, f);
        fputs(line, f);
        fputs(cut_e, f);
        ok = fclose(f) == 0;
    }
    free(line);
    free(text);
    return ok;
}
