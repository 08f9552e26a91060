/*
 * Stand-in for the engine's HECI driver library HeciCommands.dll, which needs the device. Built as
 * libHeciCommands.so beside the programs, it exports the functions that HeciDllImport declares and
 * serves the commands written in the data file $STUB_DATA/heci.txt, made of blocks that end with a
 * line holding a single ".":
 *   command <id> <EmptyGet|GeneralGet|Set> <name>     the reply text of Invoke follows
 *   param <id> <parameter bytes in hex>                the reply text of InvokeParam follows
 *   buffer <request bytes in hex>                      the response bytes of InvokeBuffer follow, in hex
 * Without the data file, Init fails, as on a machine without the driver.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { CMD, PARAM, BUFFER };

struct entry {
    int kind;
    uint32_t id;
    uint32_t attrib;
    char name[128];
    unsigned char key[256];
    uint32_t key_len;
    char *text;
    struct entry *next;
};

static struct entry *entries;

static uint32_t parse_hex(const char *s, unsigned char *out, uint32_t max)
{
    uint32_t n = 0;
    unsigned int b;
    while (n < max && sscanf(s, " %2x", &b) == 1) {
        out[n++] = (unsigned char)b;
        while (*s == ' ' || *s == '\t')
            s++;
        s += 2;
    }
    return n;
}

static void copy_text(const char *text, char *outbuf, uint32_t bufsize)
{
    if (bufsize == 0)
        return;
    strncpy(outbuf, text ? text : "", bufsize - 1);
    outbuf[bufsize - 1] = '\0';
}

static struct entry *find(int kind, uint32_t id, const unsigned char *key, uint32_t key_len)
{
    struct entry *e;
    for (e = entries; e; e = e->next)
        if (e->kind == kind && e->id == id && e->key_len == key_len && memcmp(e->key, key, key_len) == 0)
            return e;
    return NULL;
}

uint32_t HeciCommandDeInit(void)
{
    while (entries) {
        struct entry *e = entries;
        entries = e->next;
        free(e->text);
        free(e);
    }
    return 0;
}

uint32_t HeciCommandInit(void)
{
    char path[4096], line[4096], word[16], attrib[16];
    const char *dir = getenv("STUB_DATA");
    struct entry *e = NULL, **tail = &entries;
    size_t len = 0;
    FILE *f;

    HeciCommandDeInit();
    snprintf(path, sizeof path, "%s/heci.txt", dir ? dir : ".");
    f = fopen(path, "r");
    if (!f)
        return 1;
    while (fgets(line, sizeof line, f)) {
        if (!e) {
            if (sscanf(line, "%15s", word) != 1 || word[0] == '#')
                continue;
            e = calloc(1, sizeof *e);
            e->text = calloc(1, 1);
            len = 0;
            if (strcmp(word, "command") == 0) {
                e->kind = CMD;
                sscanf(line, "%*s %i %15s %127[^\n]", (int *)&e->id, attrib, e->name);
                e->attrib = strcmp(attrib, "Set") == 0 ? 2 : strcmp(attrib, "GeneralGet") == 0 ? 1 : 0;
            } else if (strcmp(word, "param") == 0) {
                int skip = 0;
                e->kind = PARAM;
                sscanf(line, "%*s %i %n", (int *)&e->id, &skip);
                e->key_len = parse_hex(line + skip, e->key, sizeof e->key);
            } else {
                e->kind = BUFFER;
                e->key_len = parse_hex(line + strlen("buffer"), e->key, sizeof e->key);
            }
            continue;
        }
        if (strcmp(line, ".\n") == 0 || strcmp(line, ".") == 0) {
            *tail = e;
            tail = &e->next;
            e = NULL;
            continue;
        }
        e->text = realloc(e->text, len + strlen(line) + 1);
        strcpy(e->text + len, line);
        len += strlen(line);
    }
    if (e) {
        free(e->text);
        free(e);
    }
    fclose(f);
    return 0;
}

uint32_t HeciCommandGetNumOfSupportedCommands(void)
{
    uint32_t n = 0;
    struct entry *e;
    for (e = entries; e; e = e->next)
        if (e->kind == CMD)
            n++;
    return n;
}

uint32_t HeciCommandGetAllCommands(uint32_t *outbuf, uint32_t *cmdsTypes, uint32_t bufsize)
{
    uint32_t n = 0;
    struct entry *e;
    for (e = entries; e && n < bufsize; e = e->next) {
        if (e->kind != CMD)
            continue;
        outbuf[n] = e->id;
        cmdsTypes[n] = e->attrib;
        n++;
    }
    return 0;
}

uint32_t HeciCommandGetCommandName(uint32_t CommandId, char *outbuf, uint32_t bufsize)
{
    struct entry *e = find(CMD, CommandId, NULL, 0);
    copy_text(e ? e->name : "", outbuf, bufsize);
    return e ? 0 : 1;
}

uint32_t HeciCommandInvoke(uint32_t CommandId, char *outbuf, uint32_t bufsize)
{
    struct entry *e = find(CMD, CommandId, NULL, 0);
    copy_text(e ? e->text : "", outbuf, bufsize);
    return e ? 0 : 1;
}

uint32_t HeciCommandInvokeParam(uint32_t CommandId, char *outbuf, uint32_t bufsize,
                                const unsigned char *paramBuf, uint32_t paramBufSize)
{
    struct entry *e = find(PARAM, CommandId, paramBuf, paramBufSize);
    copy_text(e ? e->text : "", outbuf, bufsize);
    return e ? 0 : 1;
}

uint32_t HeciCommandInvokeBuffer(const unsigned char *RequestBuffer, uint32_t RequestBufferSize,
                                 unsigned char *ResponseBuffer, uint32_t ResponseBufferSize,
                                 uint32_t *ActualResponseSize)
{
    struct entry *e = find(BUFFER, 0, RequestBuffer, RequestBufferSize);
    *ActualResponseSize = 0;
    if (!e)
        return 1;
    *ActualResponseSize = parse_hex(e->text, ResponseBuffer, ResponseBufferSize);
    return 0;
}
