/* Stand-in for the maker's crypto libraries LibBarcodePay.dll (LibVersion, RsaEncrypt) and
   LibBarcodePay2.dll (LibVersion, LibEncrypt, LibDataDecrypt); both are built from this file.
   It is an own small reversible cipher with the key of cipher_key.h, not the maker's
   algorithm: "SC1", a check byte and the text's bytes, each mixed with the key, in hex.
   Text from RsaEncrypt or LibEncrypt comes back through LibDataDecrypt. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include "cipher_key.h"

#define PREFIX "SC1"

static unsigned char mix(size_t i)
{
    const char *key = CIPHER_KEY;
    return (unsigned char)(key[i % strlen(key)] + i * 31);
}

static int put(char *out, int size, const char *text)
{
    if (size <= 0) return 0;
    snprintf(out, size, "%s", text);
    return (int)strlen(text) < size;
}

void LibVersion(char *out, int size)
{
    put(out, size, "stand-in cipher 1.0");
}

static int encrypt(const char *data, char *out, int size)
{
    size_t n = strlen(data), need = strlen(PREFIX) + 2 * (n + 1) + 1;
    unsigned char check = 0;
    if (size <= 0 || need > (size_t)size) { put(out, size, ""); return 0; }
    for (size_t i = 0; i < n; i++) check += (unsigned char)data[i];
    char *p = out + sprintf(out, PREFIX "%02x", check ^ mix(0));
    for (size_t i = 0; i < n; i++) p += sprintf(p, "%02x", (unsigned char)data[i] ^ mix(i + 1));
    return 1;
}

int RsaEncrypt(const char *data, char *out, int size) { return encrypt(data, out, size); }

int LibEncrypt(const char *data, char *out, int size) { return encrypt(data, out, size); }

static int hex(const char *p)
{
    unsigned int v;
    return isxdigit((unsigned char)p[0]) && isxdigit((unsigned char)p[1])
        && sscanf(p, "%2x", &v) == 1 ? (int)v : -1;
}

int LibDataDecrypt(const char *cipher, char *out, int size)
{
    size_t n = strlen(cipher), plen = strlen(PREFIX);
    while (n > 0 && isspace((unsigned char)cipher[n - 1])) n--;
    put(out, size, "");
    if (n < plen + 2 || strncmp(cipher, PREFIX, plen) != 0 || (n - plen) % 2 != 0) return 0;
    size_t count = (n - plen) / 2 - 1;
    if (size <= 0 || count + 1 > (size_t)size) return 0;
    int c = hex(cipher + plen);
    unsigned char check = 0;
    for (size_t i = 0; i < count; i++) {
        int v = hex(cipher + plen + 2 * (i + 1));
        if (v < 0) { out[0] = 0; return 0; }
        out[i] = (char)(v ^ mix(i + 1));
        check += (unsigned char)out[i];
    }
    out[count] = 0;
    if (c < 0 || (unsigned char)(c ^ mix(0)) != check || memchr(out, 0, count)) {
        out[0] = 0;
        return 0;
    }
    return 1;
}
