/*
 * Replacement for the two ini-file calls of Windows' kernel32 that src/IniFile.cs makes, built by
 * the build as libkernel32.so beside Bramenia.dll, where Mono finds it for [DllImport("kernel32")].
 * Not Windows' code: a small reader and writer of "[Section]" and "Key=Value" lines.
 * Strings arrive as UTF-8; the return values are 32-bit, as Windows declares them and IniFile reads them.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>

/* Reads the whole file into a new buffer (empty when it does not exist). */
static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n = 0;
    char *buf;
    if (f) {
        fseek(f, 0, SEEK_END);
        n = ftell(f);
        fseek(f, 0, SEEK_SET);
    }
    buf = malloc(n + 1);
    if (f) {
        n = (long)fread(buf, 1, n, f);
        fclose(f);
    }
    buf[n] = 0;
    return buf;
}

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r')) *--e = 0;
    return s;
}

/* Is this line "[section]"? */
static int is_section(const char *line, const char *section)
{
    size_t n = strlen(section);
    return line[0] == '[' && strncasecmp(line + 1, section, n) == 0 && line[n + 1] == ']';
}

/* If this line is "key=value", returns the value, else NULL. */
static char *value_of(char *line, const char *key)
{
    size_t n = strlen(key);
    char *p = line + n;
    if (strncasecmp(line, key, n) != 0) return NULL;
    while (*p == ' ' || *p == '\t') p++;
    return *p == '=' ? trim(p + 1) : NULL;
}

int32_t GetPrivateProfileString(const char *section, const char *key, const char *def,
                                char *ret, int32_t size, const char *path)
{
    char *all = read_all(path), *line, *save = NULL, *found = NULL;
    int in = 0;
    for (line = strtok_r(all, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
        char *t = trim(line);
        if (t[0] == '[') { in = is_section(t, section); continue; }
        if (in && (found = value_of(t, key)) != NULL) break;
    }
    if (!found) found = (char *)(def ? def : "");
    if (size > 0) {
        strncpy(ret, found, size - 1);
        ret[size - 1] = 0;
    }
    free(all);
    return size > 0 ? (int32_t)strlen(ret) : 0;
}

int32_t WritePrivateProfileString(const char *section, const char *key, const char *val,
                                  const char *path)
{
    char *all = read_all(path), *line, *save = NULL;
    FILE *f = fopen(path, "wb");
    int in = 0, done = 0;
    if (!f) { free(all); return 0; }
    for (line = strtok_r(all, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
        char *t = trim(line);
        if (t[0] == '[') {
            if (in && !done) { fprintf(f, "%s=%s\n", key, val); done = 1; }
            in = is_section(t, section);
        } else if (in && !done && value_of(t, key)) {
            fprintf(f, "%s=%s\n", key, val);
            done = 1;
            continue;
        }
        fprintf(f, "%s\n", t);
    }
    if (!done) {
        if (!in) fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, val);
    }
    fclose(f);
    free(all);
    return 1;
}
