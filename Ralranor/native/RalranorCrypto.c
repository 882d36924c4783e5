/*
 * RalranorCrypto: the native crypto library that Ralranor's classes in
 * Security/Cryptography/OpenSSL (NativeApi.cs, DES.cs) call through P/Invoke as "RalranorCrypto.dll".
 * Written over OpenSSL 3's libcrypto; built by Ralranor.csproj with gcc into libRalranorCrypto.so,
 * which Ralranor.dll.config maps the DLL name to.
 *
 * Calling conventions as the C# side declares them: byte[] arrive as pointers, "ref int" as int*,
 * C# bool (parameters and results) as a 4-byte int.
 *
 * Formats chosen here (no reference data of the original library exists; both sides of each
 * pair are in this file and round-trip):
 * - ISO/IEC 9796-2:1997 scheme 1 with SHA-1: EM = 6A || M1 || SHA-1(M1 || M2) || BC (partial
 *   recovery) or 4B BB .. BA || M || SHA-1(M) || BC (total recovery), EM as wide as the modulus.
 * - DIN 66291 (DINSIG): that scheme with a random number as the recoverable part M1 and the
 *   data as the non-recoverable part M2.
 * - EMSR3: message recovery in the PSS-R layout (ISO/IEC 9796-2 scheme 2): SHA-1, 20 bytes salt,
 *   EM = maskedDB || H || BC, DB = 00..00 01 || M || salt, H = SHA-1(bitlen(M) || M || salt),
 *   mask MGF1-SHA-1(H).
 * - CMS: enveloped data with AES-256-CBC for the certificate's key, as DER or S/MIME
 *   (CMSFormat.Automatic writes DER and reads DER or S/MIME by the first byte).
 * - VerifySig: RSA PKCS#1 v1.5 signature over SHA-256.
 * - DES: single DES in CBC mode (8 byte key, no padding); parity/weak key codes -1/-2 of
 *   DES_set_key_checked.
 */

#define OPENSSL_SUPPRESS_DEPRECATED /* the DES_* API gives the parity/weak key checks and the CBC checksum */

#include <string.h>
#include <stdlib.h>
#include <openssl/bio.h>
#include <openssl/bn.h>
#include <openssl/cms.h>
#include <openssl/crypto.h>
#include <openssl/des.h>
#include <openssl/evp.h>
#include <openssl/pem.h>
#include <openssl/rand.h>
#include <openssl/rsa.h>
#include <openssl/x509.h>

#define EXPORT __attribute__((visibility("default")))

/* result codes of the ISO 9796-2 functions (Iso97962.cs) */
#define ISO97962_ERROR_PARAMETER -1
#define ISO97962_ERROR_OUTBUFFER_TOO_SMALL -2
#define ISO97962_ERROR_KEYWIDTH_MISMATCH -3
#define ISO97962_ERROR_OUT_OF_MEMORY -4
#define ISO97962_ERROR 0
#define ISO97962_VERIFY_AUTHENTIC 1
#define ISO97962_VERIFY_NOT_AUTHENTIC 2

#define SHA1_LEN 20
#define EMSR3_SALT_LEN 20

/* ------------------------------------------------------------------------------------------ */
/* helpers                                                                                      */

/* Computes in^exp mod mod into out, exactly out_len bytes wide (big endian).
   Returns 1, or a negative ISO97962 error code. */
static int raw_rsa(const unsigned char *in, int in_len, const unsigned char *exp, int exp_len,
                   const unsigned char *mod, int mod_len, unsigned char *out, int out_len)
{
    int rc = ISO97962_ERROR_OUT_OF_MEMORY;
    BN_CTX *ctx = BN_CTX_new();
    BIGNUM *m = BN_bin2bn(in, in_len, NULL);
    BIGNUM *e = BN_bin2bn(exp, exp_len, NULL);
    BIGNUM *n = BN_bin2bn(mod, mod_len, NULL);
    BIGNUM *r = BN_new();

    if (ctx && m && e && n && r)
    {
        if (BN_is_zero(n) || BN_cmp(m, n) >= 0)
            rc = ISO97962_ERROR_KEYWIDTH_MISMATCH;
        else if (!BN_mod_exp(r, m, e, n, ctx))
            rc = ISO97962_ERROR;
        else if (BN_bn2binpad(r, out, out_len) < 0)
            rc = ISO97962_ERROR_OUTBUFFER_TOO_SMALL;
        else
            rc = 1;
    }
    BN_free(r);
    BN_free(n);
    BN_free(e);
    BN_free(m);
    BN_CTX_free(ctx);
    return rc;
}

/* Width of the modulus in bytes; 0 if it is zero or its top byte is not used in full
   (the ISO 9796-2 formats here need a representative as wide as the modulus). */
static int modulus_bytes(const unsigned char *mod, int mod_len)
{
    int k;
    BIGNUM *n = BN_bin2bn(mod, mod_len, NULL);
    if (!n)
        return 0;
    k = (BN_num_bits(n) % 8 == 0) ? BN_num_bytes(n) : 0;
    BN_free(n);
    return k;
}

static int sha1_two(const unsigned char *a, int a_len, const unsigned char *b, int b_len,
                    const unsigned char *c, int c_len, unsigned char *md)
{
    int ok;
    EVP_MD_CTX *ctx = EVP_MD_CTX_new();
    ok = ctx && EVP_DigestInit_ex(ctx, EVP_sha1(), NULL)
         && EVP_DigestUpdate(ctx, a, a_len)
         && EVP_DigestUpdate(ctx, b, b_len)
         && EVP_DigestUpdate(ctx, c, c_len)
         && EVP_DigestFinal_ex(ctx, md, NULL);
    EVP_MD_CTX_free(ctx);
    return ok;
}

static BIO *mem_in(const unsigned char *data, int len)
{
    return BIO_new_mem_buf(data, len);
}

/* Copies the content of a memory BIO to out; too small a buffer reports the size needed. */
static int bio_to_out(BIO *bio, unsigned char *out, int *out_length)
{
    char *p;
    long len = BIO_get_mem_data(bio, &p);
    if (len > *out_length)
    {
        *out_length = (int)len;
        return 0;
    }
    memcpy(out, p, len);
    *out_length = (int)len;
    return 1;
}

static X509 *load_cert(const unsigned char *data, int len)
{
    const unsigned char *p = data;
    X509 *x = NULL;
    BIO *bio = mem_in(data, len);
    if (bio)
    {
        x = PEM_read_bio_X509(bio, NULL, NULL, NULL);
        BIO_free(bio);
    }
    if (!x)
        x = d2i_X509(NULL, &p, len);
    return x;
}

static EVP_PKEY *load_private_key(const unsigned char *data, int len)
{
    const unsigned char *p = data;
    EVP_PKEY *key = NULL;
    BIO *bio = mem_in(data, len);
    if (bio)
    {
        key = PEM_read_bio_PrivateKey(bio, NULL, NULL, NULL);
        BIO_free(bio);
    }
    if (!key)
        key = d2i_AutoPrivateKey(NULL, &p, len);
    return key;
}

static EVP_PKEY *load_public_key(const unsigned char *data, int len)
{
    const unsigned char *p = data;
    EVP_PKEY *key = NULL;
    BIO *bio = mem_in(data, len);
    if (bio)
    {
        key = PEM_read_bio_PUBKEY(bio, NULL, NULL, NULL);
        BIO_free(bio);
    }
    if (!key)
        key = d2i_PUBKEY(NULL, &p, len);
    return key;
}

/* ------------------------------------------------------------------------------------------ */
/* BigNumber                                                                                    */

EXPORT int RalranorCrypto_BN_ModExp(const unsigned char *in, int in_length, const unsigned char *exp, int exp_length,
                                    const unsigned char *mod, int mod_length, unsigned char *out, int *out_length)
{
    int rc = 0;
    int width;
    BN_CTX *ctx = BN_CTX_new();
    BIGNUM *a = BN_bin2bn(in, in_length, NULL);
    BIGNUM *e = BN_bin2bn(exp, exp_length, NULL);
    BIGNUM *n = BN_bin2bn(mod, mod_length, NULL);
    BIGNUM *r = BN_new();

    if (ctx && a && e && n && r && !BN_is_zero(n) && BN_mod_exp(r, a, e, n, ctx))
    {
        /* the result is written as wide as the modulus */
        width = BN_num_bytes(n);
        if (width > *out_length)
            *out_length = width;
        else if (BN_bn2binpad(r, out, width) == width)
        {
            *out_length = width;
            rc = 1;
        }
    }
    BN_free(r);
    BN_free(n);
    BN_free(e);
    BN_free(a);
    BN_CTX_free(ctx);
    return rc;
}

/* ------------------------------------------------------------------------------------------ */
/* CMS                                                                                          */

#define CMS_FORMAT_AUTOMATIC 0
#define CMS_FORMAT_SMIME 1

EXPORT int RalranorCrypto_CMS_Encrypt(const unsigned char *in, int in_length, const unsigned char *cert, int cert_length,
                                      unsigned char *out, int *out_length, int out_format)
{
    int rc = 0;
    X509 *x = load_cert(cert, cert_length);
    STACK_OF(X509) *certs = sk_X509_new_null();
    BIO *data = mem_in(in, in_length);
    BIO *result = BIO_new(BIO_s_mem());
    CMS_ContentInfo *cms = NULL;

    if (x && certs && data && result && sk_X509_push(certs, x))
    {
        x = NULL; /* now owned by the stack */
        cms = CMS_encrypt(certs, data, EVP_aes_256_cbc(), CMS_BINARY);
        if (cms)
        {
            int written = (out_format == CMS_FORMAT_SMIME)
                              ? SMIME_write_CMS(result, cms, NULL, CMS_BINARY)
                              : i2d_CMS_bio(result, cms);
            if (written)
                rc = bio_to_out(result, out, out_length);
        }
    }
    CMS_ContentInfo_free(cms);
    BIO_free(result);
    BIO_free(data);
    sk_X509_pop_free(certs, X509_free);
    X509_free(x);
    return rc;
}

EXPORT int RalranorCrypto_CMS_Decrypt(const unsigned char *in, int in_length, int in_format,
                                      const unsigned char *cert, int cert_length, const unsigned char *key, int key_length,
                                      unsigned char *out, int *out_length)
{
    int rc = 0;
    X509 *x = load_cert(cert, cert_length);
    EVP_PKEY *pkey = load_private_key(key, key_length);
    BIO *data = mem_in(in, in_length);
    BIO *result = BIO_new(BIO_s_mem());
    CMS_ContentInfo *cms = NULL;

    if (x && pkey && data && result && in_length > 0)
    {
        if (in_format == CMS_FORMAT_SMIME)
            cms = SMIME_read_CMS(data, NULL);
        else if (in[0] == 0x30) /* DER: an ASN.1 SEQUENCE */
            cms = d2i_CMS_bio(data, NULL);
        else
            cms = SMIME_read_CMS(data, NULL);

        if (cms && CMS_decrypt(cms, pkey, x, NULL, result, CMS_BINARY))
            rc = bio_to_out(result, out, out_length);
    }
    CMS_ContentInfo_free(cms);
    BIO_free(result);
    BIO_free(data);
    EVP_PKEY_free(pkey);
    X509_free(x);
    return rc;
}

/* ------------------------------------------------------------------------------------------ */
/* ISO/IEC 9796-2 scheme 1 and DIN 66291                                                        */

/* Signs M = m1 || m2: the representative recovers as much of M as fits (m1 is meant to be the
   recoverable part). sig gets k bytes. Returns 1 or a negative ISO97962 error code. */
static int iso97962_sign(const unsigned char *m1, int m1_len, const unsigned char *m2, int m2_len,
                         const unsigned char *exp, int exp_len, const unsigned char *mod, int mod_len,
                         unsigned char *sig, int k)
{
    int rc;
    int capacity = k - SHA1_LEN - 2;
    int total = m1_len + m2_len;
    int pos = 0;
    unsigned char *em;

    if (capacity < 1)
        return ISO97962_ERROR_KEYWIDTH_MISMATCH;
    if ((em = malloc(k)) == NULL)
        return ISO97962_ERROR_OUT_OF_MEMORY;

    if (total > capacity)
    {
        /* partial recovery: the first capacity bytes of M */
        unsigned char *msg = malloc(total);
        if (!msg)
        {
            free(em);
            return ISO97962_ERROR_OUT_OF_MEMORY;
        }
        memcpy(msg, m1, m1_len);
        memcpy(msg + m1_len, m2, m2_len);
        em[pos++] = 0x6A;
        memcpy(em + pos, msg, capacity);
        pos += capacity;
        free(msg);
    }
    else
    {
        /* total recovery: padding nibbles B, ended by A */
        int pad = capacity - total + 1;
        em[pos++] = (pad > 1) ? 0x4B : 0x4A;
        for (; pos < pad; pos++)
            em[pos] = (pos == pad - 1) ? 0xBA : 0xBB;
        memcpy(em + pos, m1, m1_len);
        memcpy(em + pos + m1_len, m2, m2_len);
        pos += total;
    }
    if (!sha1_two(m1, m1_len, m2, m2_len, NULL, 0, em + pos))
        rc = ISO97962_ERROR;
    else
    {
        em[k - 1] = 0xBC;
        rc = raw_rsa(em, k, exp, exp_len, mod, mod_len, sig, k);
    }
    OPENSSL_cleanse(em, k);
    free(em);
    return rc;
}

/* Verifies a scheme 1 signature with the non-recoverable remainder rem; the recovered part is
   written to recv (if not NULL). Returns 1 (authentic), 2 (not authentic) or a negative code. */
static int iso97962_verify(const unsigned char *sig, int sig_len, const unsigned char *rem, int rem_len,
                           const unsigned char *exp, int exp_len, const unsigned char *mod, int mod_len,
                           unsigned char *recv, int *recv_len)
{
    int rc, start, m1_len;
    int k = modulus_bytes(mod, mod_len);
    unsigned char md[SHA1_LEN];
    unsigned char *em;

    if (!sig || !exp || !mod || (rem_len > 0 && !rem) || rem_len < 0 || k == 0)
        return ISO97962_ERROR_PARAMETER;
    if (sig_len != k || k < SHA1_LEN + 3)
        return ISO97962_ERROR_KEYWIDTH_MISMATCH;
    if ((em = malloc(k)) == NULL)
        return ISO97962_ERROR_OUT_OF_MEMORY;

    rc = raw_rsa(sig, sig_len, exp, exp_len, mod, mod_len, em, k);
    if (rc == 1)
    {
        rc = ISO97962_VERIFY_NOT_AUTHENTIC;
        start = -1;
        if (em[k - 1] != 0xBC)
            start = -1;
        else if (em[0] == 0x6A)
            start = 1;
        else if (em[0] == 0x4A && rem_len == 0)
            start = 1;
        else if (em[0] == 0x4B && rem_len == 0)
        {
            for (start = 1; start < k - SHA1_LEN - 1 && em[start] == 0xBB; start++)
                ;
            start = (em[start] == 0xBA) ? start + 1 : -1;
        }

        if (start > 0 && start <= k - SHA1_LEN - 1)
        {
            m1_len = k - SHA1_LEN - 1 - start;
            if (sha1_two(em + start, m1_len, rem, rem_len, NULL, 0, md)
                && CRYPTO_memcmp(md, em + k - SHA1_LEN - 1, SHA1_LEN) == 0)
            {
                rc = ISO97962_VERIFY_AUTHENTIC;
                if (recv)
                {
                    if (*recv_len < m1_len)
                        rc = ISO97962_ERROR_OUTBUFFER_TOO_SMALL;
                    else
                        memcpy(recv, em + start, m1_len);
                    *recv_len = m1_len;
                }
            }
        }
    }
    OPENSSL_cleanse(em, k);
    free(em);
    return rc;
}

EXPORT int RalranorCrypto_Din66291_Sign(const unsigned char *data, int data_length, const unsigned char *exp, int exp_length,
                                        const unsigned char *mod, int mod_length, unsigned char *sig, int *sig_length)
{
    int rc;
    unsigned char *random;
    int k = modulus_bytes(mod, mod_length);

    if (!data || !exp || !mod || k < SHA1_LEN + 3)
        return 0;
    if (*sig_length < k)
    {
        *sig_length = k;
        return 0;
    }
    /* the recoverable part is a random number that fills the capacity */
    if ((random = malloc(k)) == NULL)
        return 0;
    rc = RAND_bytes(random, k - SHA1_LEN - 2) == 1
             ? iso97962_sign(random, k - SHA1_LEN - 2, data, data_length, exp, exp_length, mod, mod_length, sig, k)
             : 0;
    free(random);
    if (rc != 1)
        return 0;
    *sig_length = k;
    return 1;
}

EXPORT int RalranorCrypto_Din66291_Verify(const unsigned char *sig, int sig_length, const unsigned char *data, int data_length,
                                          const unsigned char *exp, int exp_length, const unsigned char *mod, int mod_length)
{
    int rc;
    if (!data)
        return 0;
    rc = iso97962_verify(sig, sig_length, data, data_length, exp, exp_length, mod, mod_length, NULL, NULL);
    return rc > 0 ? rc : 0;
}

EXPORT int RalranorCrypto_Iso97962_Verify(const unsigned char *sig, int sig_length, const unsigned char *rem, int rem_length,
                                          const unsigned char *exp, int exp_length, const unsigned char *mod, int mod_length,
                                          unsigned char *recv, int *recv_length)
{
    if (!recv || !recv_length)
        return ISO97962_ERROR_PARAMETER;
    return iso97962_verify(sig, sig_length, rem, rem_length, exp, exp_length, mod, mod_length, recv, recv_length);
}

/* Public key operation on a message as wide as enc_data. */
EXPORT int RalranorCrypto_Iso97962_Encrypt(const unsigned char *message, int message_length, unsigned char *enc_data, int enc_data_length,
                                           const unsigned char *pub_exponent, int pub_exponent_length,
                                           const unsigned char *modulus, int modulus_length)
{
    if (!message || message_length < 1 || !enc_data || !pub_exponent || !modulus)
        return ISO97962_ERROR_PARAMETER;
    return raw_rsa(message, message_length, pub_exponent, pub_exponent_length, modulus, modulus_length, enc_data, enc_data_length);
}

/* ------------------------------------------------------------------------------------------ */
/* EMSR3 (message recovery, PSS-R layout)                                                       */

static int mgf1_sha1_xor(unsigned char *db, int db_len, const unsigned char *seed)
{
    unsigned char counter[4], md[SHA1_LEN];
    int done = 0, i;
    unsigned int c;

    for (c = 0; done < db_len; c++)
    {
        counter[0] = (unsigned char)(c >> 24);
        counter[1] = (unsigned char)(c >> 16);
        counter[2] = (unsigned char)(c >> 8);
        counter[3] = (unsigned char)c;
        if (!sha1_two(seed, SHA1_LEN, counter, 4, NULL, 0, md))
            return 0;
        for (i = 0; i < SHA1_LEN && done < db_len; i++)
            db[done++] ^= md[i];
    }
    return 1;
}

static int emsr3_hash(const unsigned char *m, int m_len, const unsigned char *salt, unsigned char *h)
{
    unsigned char bits[8];
    unsigned long long n = (unsigned long long)m_len * 8;
    int i;
    for (i = 7; i >= 0; i--, n >>= 8)
        bits[i] = (unsigned char)n;
    return sha1_two(bits, 8, m, m_len, salt, EMSR3_SALT_LEN, h);
}

EXPORT int RalranorCrypto_Iso97962_EMSR3_Sign(const unsigned char *message, int message_length, unsigned char *signed_data, int signed_data_length,
                                              const unsigned char *priv_exponent, int priv_exponent_length,
                                              const unsigned char *modulus, int modulus_length)
{
    int rc, db_len;
    int k = modulus_bytes(modulus, modulus_length);
    unsigned char salt[EMSR3_SALT_LEN];
    unsigned char *em;

    if (!message || message_length < 1 || !signed_data || !priv_exponent || !modulus || k == 0)
        return ISO97962_ERROR_PARAMETER;
    db_len = k - SHA1_LEN - 1;
    if (message_length > db_len - EMSR3_SALT_LEN - 1)
        return ISO97962_ERROR_KEYWIDTH_MISMATCH; /* more than the capacity of the key */
    if ((em = calloc(1, k)) == NULL)
        return ISO97962_ERROR_OUT_OF_MEMORY;

    rc = ISO97962_ERROR;
    if (RAND_bytes(salt, EMSR3_SALT_LEN) == 1 && emsr3_hash(message, message_length, salt, em + db_len))
    {
        /* DB = 00 .. 00 01 || M || salt, masked with MGF1(H); the top bit stays clear so EM < n */
        em[db_len - EMSR3_SALT_LEN - message_length - 1] = 0x01;
        memcpy(em + db_len - EMSR3_SALT_LEN - message_length, message, message_length);
        memcpy(em + db_len - EMSR3_SALT_LEN, salt, EMSR3_SALT_LEN);
        if (mgf1_sha1_xor(em, db_len, em + db_len))
        {
            em[0] &= 0x7F;
            em[k - 1] = 0xBC;
            rc = raw_rsa(em, k, priv_exponent, priv_exponent_length, modulus, modulus_length,
                         signed_data, signed_data_length);
        }
    }
    OPENSSL_cleanse(em, k);
    free(em);
    return rc;
}

EXPORT int RalranorCrypto_Iso97962_EMSR3_Verify(const unsigned char *sig, int sig_length, const unsigned char *pub_exp, int pub_exp_length,
                                                const unsigned char *modulus, int modulus_length,
                                                unsigned char *encoded_data, int *encoded_data_length)
{
    int rc, db_len, i, m_start, m_len;
    int k = modulus_bytes(modulus, modulus_length);
    unsigned char h[SHA1_LEN];
    unsigned char *em;

    if (!sig || !pub_exp || !modulus || !encoded_data || !encoded_data_length || k == 0)
        return ISO97962_ERROR_PARAMETER;
    if ((em = malloc(k)) == NULL)
        return ISO97962_ERROR_OUT_OF_MEMORY;

    db_len = k - SHA1_LEN - 1;
    rc = raw_rsa(sig, sig_length, pub_exp, pub_exp_length, modulus, modulus_length, em, k);
    if (rc == 1)
    {
        rc = ISO97962_VERIFY_NOT_AUTHENTIC;
        if (em[k - 1] == 0xBC && (em[0] & 0x80) == 0 && mgf1_sha1_xor(em, db_len, em + db_len))
        {
            em[0] &= 0x7F;
            for (i = 0; i < db_len && em[i] == 0; i++)
                ;
            m_start = i + 1;
            m_len = db_len - EMSR3_SALT_LEN - m_start;
            if (i < db_len && em[i] == 0x01 && m_len >= 0
                && emsr3_hash(em + m_start, m_len, em + db_len - EMSR3_SALT_LEN, h)
                && CRYPTO_memcmp(h, em + db_len, SHA1_LEN) == 0)
            {
                if (*encoded_data_length < m_len)
                    rc = ISO97962_ERROR_OUTBUFFER_TOO_SMALL;
                else
                {
                    memcpy(encoded_data, em + m_start, m_len);
                    rc = ISO97962_VERIFY_AUTHENTIC;
                }
                *encoded_data_length = m_len;
            }
        }
    }
    OPENSSL_cleanse(em, k);
    free(em);
    return rc;
}

/* ------------------------------------------------------------------------------------------ */
/* RSA with a PKCS#8 key                                                                        */

static EVP_PKEY *g_RsaKey;
static int g_RsaKeyIsPrivate;

EXPORT int RalranorCrypto_RSA_Init(void)
{
    return OPENSSL_init_crypto(0, NULL);
}

EXPORT void RalranorCrypto_RSA_DeInit(void)
{
    EVP_PKEY_free(g_RsaKey);
    g_RsaKey = NULL;
}

static int rsa_set_key(EVP_PKEY *key, int isPrivate)
{
    if (!key || !EVP_PKEY_is_a(key, "RSA"))
    {
        EVP_PKEY_free(key);
        return 0;
    }
    EVP_PKEY_free(g_RsaKey);
    g_RsaKey = key;
    g_RsaKeyIsPrivate = isPrivate;
    return 1;
}

EXPORT int RalranorCrypto_RSA_SetPkcs8Key(const unsigned char *pkcs8Data, int pkcs8DataSize)
{
    return rsa_set_key(load_private_key(pkcs8Data, pkcs8DataSize), 1);
}

EXPORT int RalranorCrypto_RSA_SetPkcs8PubKey(const unsigned char *pkcs8Data, int pkcs8DataSize)
{
    return rsa_set_key(load_public_key(pkcs8Data, pkcs8DataSize), 0);
}

/* PKCS#1 v1.5: private key decryption, or with usePublic the public key operation that
   recovers data encrypted with the private key. */
static int rsa_decrypt(int usePublic, const unsigned char *in, int in_len, unsigned char *out, int *out_len)
{
    int ok = 0;
    size_t len = 0;
    unsigned char *buf = NULL;
    EVP_PKEY_CTX *ctx;

    if (!g_RsaKey || !in || !out || !out_len)
        return 0;
    ctx = EVP_PKEY_CTX_new(g_RsaKey, NULL);
    if (ctx
        && (usePublic ? EVP_PKEY_verify_recover_init(ctx) : EVP_PKEY_decrypt_init(ctx)) > 0
        && EVP_PKEY_CTX_set_rsa_padding(ctx, RSA_PKCS1_PADDING) > 0)
    {
        len = (size_t)EVP_PKEY_get_size(g_RsaKey);
        buf = malloc(len);
        if (buf
            && (usePublic ? EVP_PKEY_verify_recover(ctx, buf, &len, in, in_len)
                          : EVP_PKEY_decrypt(ctx, buf, &len, in, in_len)) > 0
            && (int)len <= *out_len)
        {
            memcpy(out, buf, len);
            *out_len = (int)len;
            ok = 1;
        }
    }
    if (buf)
    {
        OPENSSL_cleanse(buf, EVP_PKEY_get_size(g_RsaKey));
        free(buf);
    }
    EVP_PKEY_CTX_free(ctx);
    return ok;
}

EXPORT int RalranorCrypto_RSA_Decrypt(const unsigned char *encryptedData, int encryptedDataSize, unsigned char *decryptedData, int *decryptedDataLength)
{
    return rsa_decrypt(!g_RsaKeyIsPrivate, encryptedData, encryptedDataSize, decryptedData, decryptedDataLength);
}

EXPORT int RalranorCrypto_RSA_PubKey_Decrypt(const unsigned char *encryptedData, int encryptedDataSize, unsigned char *decryptedData, int *decryptedDataLength)
{
    return rsa_decrypt(1, encryptedData, encryptedDataSize, decryptedData, decryptedDataLength);
}

/* ------------------------------------------------------------------------------------------ */
/* VerifySig: signature check with a certificate                                               */

static X509 *g_VerifyCert;

EXPORT int RalranorCrypto_VerifySig_Init(void)
{
    return OPENSSL_init_crypto(0, NULL);
}

EXPORT void RalranorCrypto_VerifySig_DeInit(void)
{
    X509_free(g_VerifyCert);
    g_VerifyCert = NULL;
}

EXPORT int RalranorCrypto_VerifySig_SetPEM(const unsigned char *data, int dataLength)
{
    X509 *x = NULL;
    BIO *bio = mem_in(data, dataLength);
    if (bio)
    {
        x = PEM_read_bio_X509(bio, NULL, NULL, NULL);
        BIO_free(bio);
    }
    if (!x)
        return 0;
    X509_free(g_VerifyCert);
    g_VerifyCert = x;
    return 1;
}

EXPORT int RalranorCrypto_VerifySig_Verification(const unsigned char *msg, int msgLength, const unsigned char *sig, int sigLength)
{
    int ok = 0;
    EVP_PKEY *key;
    EVP_MD_CTX *ctx;

    if (!g_VerifyCert || (key = X509_get0_pubkey(g_VerifyCert)) == NULL)
        return 0;
    ctx = EVP_MD_CTX_new();
    if (ctx && EVP_DigestVerifyInit(ctx, NULL, EVP_sha256(), NULL, key) == 1)
        ok = EVP_DigestVerify(ctx, sig, sigLength, msg, msgLength) == 1;
    EVP_MD_CTX_free(ctx);
    return ok;
}

/* ------------------------------------------------------------------------------------------ */
/* DES CBC (DES.cs): 1 success, -1 parity error, -2 weak key, 0 other failure                   */

static int des_schedule(const unsigned char *key, int keySize, const unsigned char *initVector, int initVectorSize,
                        int checkKey, DES_key_schedule *schedule)
{
    DES_cblock k;
    int rc;

    if (!key || keySize != 8 || !initVector || initVectorSize != 8)
        return 0;
    memcpy(k, key, 8);
    if (checkKey)
    {
        rc = DES_set_key_checked(&k, schedule);
        rc = (rc == 0) ? 1 : rc;
    }
    else
    {
        DES_set_key_unchecked(&k, schedule);
        rc = 1;
    }
    OPENSSL_cleanse(k, sizeof(k));
    return rc;
}

EXPORT int RalranorCrypto_DES_ChkSumCBC(const unsigned char *key, int keySize, const unsigned char *initVector, int initVectorSize,
                                        const unsigned char *data, int dataSize, unsigned char *checkSum, int *checkSumSize, int checkKey)
{
    DES_key_schedule schedule;
    DES_cblock iv, sum;
    int rc = des_schedule(key, keySize, initVector, initVectorSize, checkKey, &schedule);

    if (rc != 1)
        return rc;
    if (!data || dataSize < 0 || !checkSum || *checkSumSize < 8)
        return 0;
    /* CBC-MAC: the last cipher block; a last partial block counts as padded with zeros */
    memcpy(iv, initVector, 8);
    DES_cbc_cksum(data, &sum, dataSize, &schedule, (const_DES_cblock *)&iv);
    memcpy(checkSum, sum, 8);
    *checkSumSize = 8;
    OPENSSL_cleanse(&schedule, sizeof(schedule));
    return 1;
}

static int des_cbc(int encrypt, const unsigned char *key, int keySize, unsigned char *initVector, int initVectorSize,
                   const unsigned char *data, int dataSize, unsigned char *output, int *outputSize, int updateIv, int checkKey)
{
    DES_key_schedule schedule;
    DES_cblock iv;
    int rc = des_schedule(key, keySize, initVector, initVectorSize, checkKey, &schedule);

    if (rc != 1)
        return rc;
    /* no padding: whole blocks only */
    if (!data || dataSize < 0 || dataSize % 8 != 0 || !output || *outputSize < dataSize)
        return 0;
    memcpy(iv, initVector, 8);
    DES_ncbc_encrypt(data, output, dataSize, &schedule, &iv, encrypt ? DES_ENCRYPT : DES_DECRYPT);
    if (updateIv)
        memcpy(initVector, iv, 8);
    *outputSize = dataSize;
    OPENSSL_cleanse(&schedule, sizeof(schedule));
    return 1;
}

EXPORT int RalranorCrypto_DES_EncryptCBC(const unsigned char *key, int keySize, unsigned char *initVector, int initVectorSize,
                                         const unsigned char *data, int dataSize, unsigned char *encrypted, int *encryptedSize,
                                         int updateIv, int checkKey)
{
    return des_cbc(1, key, keySize, initVector, initVectorSize, data, dataSize, encrypted, encryptedSize, updateIv, checkKey);
}

EXPORT int RalranorCrypto_DES_DecryptCBC(const unsigned char *key, int keySize, unsigned char *initVector, int initVectorSize,
                                         const unsigned char *data, int dataSize, unsigned char *decrypted, int *decryptedSize,
                                         int updateIv, int checkKey)
{
    return des_cbc(0, key, keySize, initVector, initVectorSize, data, dataSize, decrypted, decryptedSize, updateIv, checkKey);
}
