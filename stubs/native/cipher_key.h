/* Key of the stand-in cipher in barcodepay.c; no maker's key. */
#define CIPHER_KEY "stand-in key: 7c1e9a04d2b6"
