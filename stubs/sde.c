/* Stand-in for the ERP runtime library that api is linked against, with only the functions that
   Module1 calls. Built by api.csproj into libsde.so, beside api.dll. */
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>

#define PWS_SIZE 37692

static __thread void *current_pws;

/* A new zeroed PWS, a copy of src when it isn't null. */
void *CreatePWS(const void *src)
{
    void *pws = calloc(1, PWS_SIZE);
    if (src)
        memcpy(pws, src, PWS_SIZE);
    return pws;
}

/* Makes pws the calling thread's current PWS. */
void PutPWS(void *pws)
{
    current_pws = pws;
}

/* A record: values put by field and line. */
struct entry
{
    unsigned short field, line;
    unsigned long long value;
    struct entry *next;
};

struct record
{
    struct entry *entries;
};

/* A new empty record. */
struct record *rctmp(void)
{
    return calloc(1, sizeof(struct record));
}

static struct entry *find(struct record *rec, unsigned short field, unsigned short line)
{
    struct entry *e;
    for (e = rec->entries; e; e = e->next)
        if (e->field == field && e->line == line)
            return e;
    return NULL;
}

unsigned long long rlput(struct record *rec, unsigned short field, unsigned short line, unsigned long long value)
{
    struct entry *e = find(rec, field, line);
    if (!e)
    {
        e = calloc(1, sizeof *e);
        e->field = field;
        e->line = line;
        e->next = rec->entries;
        rec->entries = e;
    }
    return e->value = value;
}

unsigned long long rlget(struct record *rec, unsigned short field, unsigned short line)
{
    struct entry *e = find(rec, field, line);
    return e ? e->value : 0;
}

/* The number of lines in the field: one past the highest line put. */
unsigned short rllin(struct record *rec, unsigned short field)
{
    unsigned short lines = 0;
    struct entry *e;
    for (e = rec->entries; e; e = e->next)
        if (e->field == field && e->line >= lines)
            lines = e->line + 1;
    return lines;
}

unsigned short fremod(struct record *rec)
{
    while (rec->entries)
    {
        struct entry *next = rec->entries->next;
        free(rec->entries);
        rec->entries = next;
    }
    free(rec);
    return 0;
}

/* The dealer's DMA is at field 1, line 0. Puts the DMA of each of its sales orders into field 2,
   in the order of the file that SDE_DATA names: one sales order a line, "<dealer DMA> <order DMA>". */
bool dealer_list_salesorders(struct record *rec)
{
    unsigned long long dealer = rlget(rec, 1, 0), dma, order;
    unsigned short found = 0;
    const char *path = getenv("SDE_DATA");
    FILE *data = path ? fopen(path, "r") : NULL;
    if (!data)
        return false;
    while (fscanf(data, "%llu %llu", &dma, &order) == 2)
        if (dma == dealer)
            rlput(rec, 2, found++, order);
    fclose(data);
    return found > 0;
}

unsigned int len(const char *text)
{
    return (unsigned int)strlen(text);
}

/* Sends the whole NUL-terminated text on the socket. */
void send_response(unsigned int socket, const char *text)
{
    size_t left = strlen(text);
    ssize_t sent;
    while (left > 0 && (sent = send((int)socket, text, left, 0)) > 0)
    {
        text += sent;
        left -= (size_t)sent;
    }
}
