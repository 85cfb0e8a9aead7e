/* Stand-in for the ERP runtime library that api is linked against, with only the functions that
   Module1 calls. Built by api.csproj into libsde.so, beside api.dll. */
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
