/*
 * Converts between two speed units, builds user nicknames, and hashes, encrypts and encodes
 * strings. All hashing shares one static MD5 instance. The AES helpers either take an IV or
 * generate one and put it in front of the output, so Decrypt reverses Encrypt only when both get
 * the same key, the same iv choice and the same safeBase64 flag. Every encoded output uses one
 * web-safe alphabet, with '-', '_' and ',' in place of '+', '/' and '='.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using UnityEngine;

public class ConvertUtil
{
    /// <summary>
    /// The two speed conversions are exact inverses: 60 becomes 60 * 4 / 120 = 2, and
    /// ConvertSpeedM2H(2) gives back 60.
    /// </summary>
    public static float ConvertSpeedH2M(float _kmsSpeed)
    {
        return _kmsSpeed * 4f / 120;
    }

    public static float ConvertSpeedM2H(float _blockSpeed)
    {
        return 120 * _blockSpeed / 4f;
    }

    public static string CreateNick(string pid)
    {
        // pid needs at least four characters or Substring throws; the first three and the last
        // four are joined, so "abcdefgh" becomes "User#abcefgh".
        return "User#" + pid.Substring(0, 3) + pid.Substring(pid.Length - 4);
    }
        /// <summary>
        /// Hashes from the stream's current position to its end and returns 32 lowercase hex
        /// characters.
        /// </summary>
        public static string MD5(System.IO.Stream stream)
    {
        // hash the stream
        byte[] hash = md5.ComputeHash(stream);
        // concatenate the hash bytes into one long string
        return System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
    }

    public static string MD5(string input)
    {
        // step 1, calculate MD5 hash from input
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));

        // step 2, convert byte array to hex string
        return System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
    }

    public static string MD5Sum(string data)
    {
        // Builds the same 32-character lowercase hex string as MD5(string), one zero-padded byte
        // at a time.
        var hashArr = md5.ComputeHash(Encoding.UTF8.GetBytes(data));
        var hashStr = string.Empty;

        for (var i = 0; i < hashArr.Length; ++i)
        {
            hashStr += System.Convert.ToString(hashArr[i], 16).PadLeft(2, '0');
        }

        return hashStr.PadLeft(32, '0');
    }

    public static int MD5HashToInt(string input)
    {
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
        // Only the first four hash bytes are used, read in the platform's byte order, so the
        // result can be negative and different inputs can share it.
        return BitConverter.ToInt32(hash, 0);
    }

    /// <summary>
    /// Uses Rijndael with a 256-bit block in ECB mode with zero padding, keyed by
    /// Constants.ENC_SALT; Decode must use the same settings to reverse it.
    /// </summary>
    public static string Encode(string _str)
    {
        RijndaelManaged aes = new RijndaelManaged();
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.Zeros;
        aes.KeySize = 256;
        aes.BlockSize = 256;
        aes.Key = Constants.ENC_SALT;
        ICryptoTransform transform = aes.CreateEncryptor();

        byte[] decryptedBytes = Encoding.UTF8.GetBytes(_str);
        byte[] encryptedBytes = transform.TransformFinalBlock(decryptedBytes, 0, decryptedBytes.Length);
        string encryptedStr = Convert.ToBase64String(encryptedBytes, 0, encryptedBytes.Length);

        return encryptedStr.Replace("+", "-").Replace("/", "_").Replace("=", ",");
    }

    public static string Decode(string _str)
    {
        RijndaelManaged aes = new RijndaelManaged();
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.Zeros;
        aes.KeySize = 256;
        aes.BlockSize = 256;
        aes.Key = Constants.ENC_SALT;
        ICryptoTransform transform = aes.CreateDecryptor();

        _str = _str.Replace("-", "+").Replace("_", "/").Replace(",", "=");
        byte[] encryptedBytes = Convert.FromBase64String(_str);
        byte[] decryptedBytes = transform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);

        // Zero padding leaves NUL characters at the end after decryption. Trimming them also drops
        // any NULs that the original string ended with.
        return Encoding.UTF8.GetString(decryptedBytes).TrimEnd('\0');
    }


    public static readonly byte[] QUALETRO_AES_KEY = Encoding.UTF8.GetBytes("YOUR_32_BYTE_AES_KEY_PLACEHOLDER");
    public static readonly byte[] QUALETRO_AES_IV = Encoding.UTF8.GetBytes("YOUR_16_BYTE_IV_");

    /// <summary>
    /// KeySize 256 and BlockSize 128 mean the key must be 32 bytes and the iv 16 bytes, since CBC
    /// takes an IV the size of one block.
    /// </summary>
    private static RijndaelManaged CreateAES(byte[] key, byte[] iv)
    {
        var aes = new RijndaelManaged();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.KeySize = 256;
        aes.BlockSize = 128;
        aes.Key = key;
        aes.IV = iv;

        return aes;
    }

    public static string Encrypt(string data, byte[] key, byte[] iv = null, bool safeBase64 = true)
    {
        if (string.IsNullOrEmpty(data))
        {
            return string.Empty;
        }

        string encrypted = string.Empty;

        // With no IV given, a random 16-byte IV is made and written in front of the ciphertext as
        // Base64 followed by '|', giving "ivBase64|cipherBase64"; Decrypt splits on that '|'.
        if (iv.IsNullOrEmpty())
        {
            iv = new byte[16];
            RNG.GetNonZeroBytes(iv);

            encrypted = Convert.ToBase64String(iv) + "|";
        }

        var aes = CreateAES(key, iv);
        var transform = aes.CreateEncryptor();
        var decryptedBytes = Encoding.UTF8.GetBytes(data);
        var encryptedBytes = transform.TransformFinalBlock(decryptedBytes, 0, decryptedBytes.Length);
        encrypted += Convert.ToBase64String(encryptedBytes, 0, encryptedBytes.Length);

        // The web-safe mapping covers the IV prefix too, while '|' stays as it is.
        return safeBase64 ? encrypted.Replace("+", "-").Replace("/", "_").Replace("=", ",") : encrypted;
    }

    public static string Decrypt(string data, byte[] key, byte[] iv = null, bool safeBase64 = true)
    {
        if (string.IsNullOrEmpty(data))
        {
            return string.Empty;
        }

        if (safeBase64)
        {
            data = data.Replace("-", "+").Replace("_", "/").Replace(",", "=");
        }

        // Without an iv argument the data must contain the '|' separator; if it is missing, ivData
        // has one element and reading ivData[1] throws.
        if (iv.IsNullOrEmpty())
        {
            var ivData = data.Split('|');
            iv = Convert.FromBase64String(ivData[0]);
            data = ivData[1];
        }

        var aes = CreateAES(key, iv);
        var transform = aes.CreateDecryptor();
        var encryptedBytes = Convert.FromBase64String(data);
        var decryptedBytes = transform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);

        return Encoding.UTF8.GetString(decryptedBytes);
    }

    public static string EncryptData(string data, byte[] iv = null, bool safeBase64 = true)
    {
        return Encrypt(data, ConvertUtil.QUALETRO_AES_KEY, iv, safeBase64);
    }

    public static string DecryptData(string data, byte[] iv = null, bool safeBase64 = true)
    {
        return Decrypt(data, ConvertUtil.QUALETRO_AES_KEY, iv, safeBase64);
    }

    /// <summary>
    /// Both fields are shared by every call in the class; RNG supplies the random IVs for Encrypt.
    /// </summary>
    static RNGCryptoServiceProvider RNG = new RNGCryptoServiceProvider();
    static System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

    /// <summary>
    /// Serializes with MiniJSON and Base64-encodes the text, so the result is only encoded, not
    /// encrypted.
    /// </summary>
    public static string JsonToBase64(Dictionary<string, object> _json)
    {
        return StringToWebSafeBase64(Json.Serialize(_json));
    }

    public static string StringToWebSafeBase64(string _str)
    {
        byte[] encodedValue = Encoding.UTF8.GetBytes(_str);
        return Convert.ToBase64String(encodedValue, 0, encodedValue.Length).Replace("+", "-").Replace("/", "_").Replace("=", ",");
    }

    public static string Base64ToWebSafeBase64(string _b64)
    {
        return _b64.Replace("+", "-").Replace("/", "_").Replace("=", ",");
    }
}
