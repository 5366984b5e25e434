/*
 * Extension methods that turn text into hex digests and HMACs, encrypt and decrypt text or byte
 * arrays with Rijndael, DES, Triple DES and RSA, and convert text to and from Base64. Every hash
 * and HMAC method encodes its text as UTF-8 and passes it to ComputeHashHex, which formats each
 * digest byte through ToHexString with one shared StringTable format. The string-based Rijndael
 * and Triple DES methods build their key bytes with DeriveKey, which itself runs through
 * Base64Encode. The byte-array Rijndael methods instead pad or cut the key and IV strings to fixed
 * byte lengths, so the two families cannot decrypt each other's output. Several methods catch
 * every exception and return null, the input, or a fixed StringTable string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal static class CryptoExtensions
{
    /// <summary>
    /// Null, empty or whitespace-only text returns null instead of a digest; any other text is
    /// hashed from its UTF-8 bytes.
    /// </summary>
    public static string Md5Hex(this string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(MD5.Create(), text, encoding);
    }

    /// <summary>
    /// A non-blank salt is placed between two fixed StringTable fragments after the text, and the
    /// whole string is hashed. A blank or whitespace salt hashes the text alone, so it gives the
    /// same result as Md5Hex(text).
    /// </summary>
    public static string Md5WithSalt(this string text, string salt)
    {
        if (!string.IsNullOrWhiteSpace(salt))
        {
            return Md5Hex(text + StringTable.edr(-922839117) + salt + StringTable.edr(-922839112));
        }
        return Md5Hex(text);
    }

    public static string Sha1Hex(this string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new SHA1CryptoServiceProvider(), text, encoding);
    }

    public static string Sha256Hex(this string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new SHA256Managed(), text, encoding);
    }

    public static string Sha512Hex(this string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new SHA512Managed(), text, encoding);
    }

    /// <summary>
    /// Only the text is checked for blankness; the key string is UTF-8 encoded as it stands and
    /// used as the HMAC key. The HMAC methods below follow the same pattern.
    /// </summary>
    public static string HmacSha1Hex(this string text, string key)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new HMACSHA1(encoding.GetBytes(key)), text, encoding);
    }

    public static string HmacSha256Hex(this string text, string key)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new HMACSHA256(encoding.GetBytes(key)), text, encoding);
    }

    public static string HmacSha384Hex(this string text, string key)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new HMACSHA384(encoding.GetBytes(key)), text, encoding);
    }

    public static string HmacSha512Hex(this string text, string key)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new HMACSHA512(encoding.GetBytes(key)), text, encoding);
    }

    public static string HmacMd5Hex(this string text, string key)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new HMACMD5(encoding.GetBytes(key)), text, encoding);
    }

    public static string HmacRipeMd160Hex(this string text, string key)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        Encoding encoding = Encoding.UTF8;
        return ComputeHashHex(new HMACRIPEMD160(encoding.GetBytes(key)), text, encoding);
    }

    /// <summary>
    /// DeriveKey returns 16 ASCII bytes for both the key and the IV. That gives a 128-bit key and
    /// an IV that matches Rijndael's default 16-byte block. The ciphertext is returned as Base64.
    /// </summary>
    public static string AesEncrypt(this string text, string key, string iv)
    {
        Encoding encoding = Encoding.UTF8;
        byte[] keyBytes = DeriveKey(key, encoding);
        byte[] ivBytes = DeriveKey(iv, encoding);
        byte[] data = encoding.GetBytes(text);
        Rijndael rijndael = Rijndael.Create();
        string result;
        using (MemoryStream memory = new MemoryStream())
        using (CryptoStream crypto = new CryptoStream(memory, rijndael.CreateEncryptor(keyBytes, ivBytes), CryptoStreamMode.Write))
        {
            crypto.Write(data, 0, data.Length);
            // FlushFinalBlock writes the padded last block into the memory stream. Without it,
            // ToArray would return the data without that final block.
            crypto.FlushFinalBlock();
            result = Convert.ToBase64String(memory.ToArray());
        }
        rijndael.Clear();
        return result;
    }

    /// <summary>
    /// Reverses AesEncrypt only when it gets the same key and iv strings, because both pass through
    /// DeriveKey the same way. Unlike the byte-array versions it has no catch, so bad Base64 or a
    /// wrong key surfaces as an exception.
    /// </summary>
    public static string AesDecrypt(this string text, string key, string iv)
    {
        Encoding encoding = Encoding.UTF8;
        byte[] keyBytes = DeriveKey(key, encoding);
        byte[] ivBytes = DeriveKey(iv, encoding);
        byte[] data = Convert.FromBase64String(text);
        Rijndael rijndael = Rijndael.Create();
        string result;
        using (MemoryStream memory = new MemoryStream())
        using (CryptoStream crypto = new CryptoStream(memory, rijndael.CreateDecryptor(keyBytes, ivBytes), CryptoStreamMode.Write))
        {
            crypto.Write(data, 0, data.Length);
            crypto.FlushFinalBlock();
            result = encoding.GetString(memory.ToArray());
        }
        rijndael.Clear();
        return result;
    }

    /// <summary>
    /// The key is space-padded to 32 characters and its first 32 UTF-8 bytes are copied, giving a
    /// 256-bit key; the IV is handled the same way with 16 bytes. For example, "abc" becomes "abc"
    /// followed by 29 spaces. PadRight counts characters and UTF-8 gives at least one byte per
    /// character, so the copy always has enough bytes, and longer strings are cut to their leading
    /// bytes.
    /// </summary>
    public static byte[] AesEncryptBytes(this byte[] data, string key, string iv)
    {
        byte[] keyBytes = new byte[32];
        Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(keyBytes.Length)), keyBytes, keyBytes.Length);
        byte[] ivBytes = new byte[16];
        Array.Copy(Encoding.UTF8.GetBytes(iv.PadRight(ivBytes.Length)), ivBytes, ivBytes.Length);
        byte[] result;
        Rijndael rijndael = Rijndael.Create();
        try
        {
            using (MemoryStream memory = new MemoryStream())
            using (CryptoStream crypto = new CryptoStream(memory, rijndael.CreateEncryptor(keyBytes, ivBytes), CryptoStreamMode.Write))
            {
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                result = memory.ToArray();
            }
        }
        catch
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Reads the plaintext back through a Read-mode CryptoStream. It must get the same key and iv
    /// strings as AesEncryptBytes, because it pads and cuts them the same way.
    /// </summary>
    public static byte[] AesDecryptBytes(this byte[] data, string key, string iv)
    {
        byte[] keyBytes = new byte[32];
        Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(keyBytes.Length)), keyBytes, keyBytes.Length);
        byte[] ivBytes = new byte[16];
        Array.Copy(Encoding.UTF8.GetBytes(iv.PadRight(ivBytes.Length)), ivBytes, ivBytes.Length);
        byte[] result;
        Rijndael rijndael = Rijndael.Create();
        try
        {
            using (MemoryStream input = new MemoryStream(data))
            using (CryptoStream crypto = new CryptoStream(input, rijndael.CreateDecryptor(keyBytes, ivBytes), CryptoStreamMode.Read))
            using (MemoryStream output = new MemoryStream())
            {
                byte[] buffer = new byte[1024];
                int read;
                // Copies the decrypted bytes in chunks of up to 1024 until Read returns 0. A wrong
                // key or bad padding throws during this loop and ends in the null result below.
                while ((read = crypto.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                }
                result = output.ToArray();
            }
        }
        catch
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Loads an RSA key from a fixed XML string in StringTable and encrypts the UTF-8 bytes with
    /// OAEP padding (the true argument). The ciphertext is returned as Base64.
    /// </summary>
    public static string RsaEncrypt(this string text)
    {
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        rsa.FromXmlString(StringTable.edr(-922839135));
        return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), true));
    }

    /// <summary>
    /// Loads a different XML string from StringTable and decrypts with OAEP. It recovers text from
    /// RsaEncrypt only if this XML holds the private key that matches the key loaded there.
    /// </summary>
    public static string RsaDecrypt(this string text)
    {
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        rsa.FromXmlString(StringTable.edr(-922839214));
        byte[] data = rsa.Decrypt(Convert.FromBase64String(text), true);
        return Encoding.UTF8.GetString(data);
    }

    /// <summary>
    /// The key and IV strings are cut to their first 8 characters and ASCII-encoded, because DES
    /// needs exactly 8 bytes for each. A shorter string makes the Key or IV setter throw, and the
    /// method then returns the fixed fallback string.
    /// </summary>
    public static string DesEncryptToHex(this string text, string key, string iv)
    {
        try
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider
            {
                Key = Encoding.ASCII.GetBytes(key.Length > 8 ? key.Substring(0, 8) : key),
                IV = Encoding.ASCII.GetBytes(iv.Length > 8 ? iv.Substring(0, 8) : iv)
            };
            // BitConverter.ToString writes each byte as two uppercase hex digits, separated by
            // hyphens, for example "0A-1B".
            return BitConverter.ToString(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }
        catch
        {
            return StringTable.edr(-922839201);
        }
    }

    public static string DesDecryptFromHex(this string text, string key, string iv)
    {
        string result;
        try
        {
            // Splits the text on the characters of a StringTable entry and parses each piece as
            // one hex byte. Output from DesEncryptToHex round-trips only if that entry includes
            // the separator BitConverter writes.
            string[] parts = text.Split(StringTable.edr(-923103156).ToCharArray());
            byte[] data = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                // An empty piece or a non-hex digit throws here, and the method returns the fixed
                // fallback string.
                data[i] = byte.Parse(parts[i], NumberStyles.HexNumber);
            }
            DESCryptoServiceProvider des = new DESCryptoServiceProvider
            {
                Key = Encoding.ASCII.GetBytes(key.Length > 8 ? key.Substring(0, 8) : key),
                IV = Encoding.ASCII.GetBytes(iv.Length > 8 ? iv.Substring(0, 8) : iv)
            };
            byte[] plain = des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
            result = Encoding.UTF8.GetString(plain);
        }
        catch
        {
            result = StringTable.edr(-922839220);
        }
        return result;
    }

    /// <summary>
    /// DeriveKey yields 16 bytes, which Triple DES takes as a two-key key. ECB mode uses no IV, so
    /// the same text and key always give the same hex output.
    /// </summary>
    public static string TripleDesEncrypt(this string text, string key)
    {
        string result;
        try
        {
            // The outer catch covers key setup, such as a key too short for DeriveKey, and returns
            // a fixed string.
            TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider
            {
                Key = DeriveKey(key, Encoding.UTF8),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            using (MemoryStream memory = new MemoryStream())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                try
                {
                    using (CryptoStream crypto = new CryptoStream(memory, tripleDes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        crypto.Write(data, 0, data.Length);
                        crypto.FlushFinalBlock();
                    }
                    result = ToHexString(memory.ToArray(), StringTable.edr(-922839171));
                }
                catch
                {
                    // If encryption itself fails, the original plaintext is returned unchanged
                    // instead of a marker.
                    result = text;
                }
            }
        }
        catch
        {
            result = StringTable.edr(-922839186);
        }
        return result;
    }

    public static string TripleDesDecrypt(this string text, string key)
    {
        string result;
        try
        {
            // The hex text is converted before the key is set up, so malformed hex and a bad key
            // both end in the same fixed fallback string.
            byte[] data = HexToBytes(text);
            TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider
            {
                Key = DeriveKey(key, Encoding.UTF8),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            using (MemoryStream memory = new MemoryStream())
            using (CryptoStream crypto = new CryptoStream(memory, tripleDes.CreateDecryptor(), CryptoStreamMode.Write))
            {
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                crypto.Close();
                memory.Close();
                // ToArray is read after both streams are closed. MemoryStream.ToArray still
                // returns the contents of a closed stream, and the closed CryptoStream has already
                // flushed the final block.
                result = Encoding.UTF8.GetString(memory.ToArray());
            }
        }
        catch
        {
            result = StringTable.edr(-922839245);
        }
        return result;
    }

    /// <summary>
    /// No validation or fallback here. Unlike the cipher helpers, these two let any exception from
    /// encoding or Base64 parsing reach the caller.
    /// </summary>
    public static string Base64Encode(this string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        return Convert.ToBase64String(data, 0, data.Length);
    }

    public static string Base64Decode(this string text)
    {
        byte[] data = Convert.FromBase64String(text);
        return Encoding.UTF8.GetString(data);
    }

    /// <summary>
    /// Removes every occurrence of a StringTable separator, then reads two characters per byte. For
    /// example, "0A1B" gives {0x0A, 0x1B}. An odd length such as "0A1" allocates one byte, and then
    /// Substring(2, 2) throws.
    /// </summary>
    private static byte[] HexToBytes(this string hex)
    {
        hex = hex.Replace(StringTable.edr(-923103164), string.Empty);
        byte[] bytes = new byte[hex.Length / 2];
        for (int i = 0; i < hex.Length; i += 2)
        {
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
        }
        return bytes;
    }

    /// <summary>
    /// Applies the given composite format to each byte in sequence and joins the results with no
    /// separator.
    /// </summary>
    private static string ToHexString(this IEnumerable<byte> bytes, string format)
    {
        StringBuilder builder = new StringBuilder();
        foreach (byte b in bytes)
        {
            builder.AppendFormat(format, b);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Base64Encode always works on the key's UTF-8 bytes, whatever encoding is passed. The first
    /// 16 characters are uppercased and encoded, giving 16 bytes. Base64 of n bytes has 4 × ceil(n
    /// / 3) characters, so the key needs at least 10 UTF-8 bytes. A 10-byte key gives exactly 16
    /// characters; a 9-byte key gives only 12, and Substring throws.
    /// </summary>
    private static byte[] DeriveKey(this string key, Encoding encoding)
    {
        return encoding.GetBytes(Base64Encode(key).Substring(0, 16).ToUpper());
    }

    private static string ComputeHashHex(HashAlgorithm algorithm, string text, Encoding encoding)
    {
        byte[] data = encoding.GetBytes(text);
        return ToHexString(algorithm.ComputeHash(data), StringTable.edr(-922839171));
    }
}
