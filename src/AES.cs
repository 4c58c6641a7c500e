using System;
using System.Security.Cryptography;
using System.Text;

//AES加解密: AES-256-CBC, PKCS7, 密钥 = SHA-256(key), 随机IV写在密文前, 整体Base64
public static class AES
{
    public static string AESEncrypt(string text, string key)
    {
        using (Aes aes = Create(key))
        {
            aes.GenerateIV();
            byte[] data = Encoding.UTF8.GetBytes(text ?? "");
            byte[] enc;
            using (ICryptoTransform t = aes.CreateEncryptor()) enc = t.TransformFinalBlock(data, 0, data.Length);
            byte[] all = new byte[16 + enc.Length];
            Array.Copy(aes.IV, all, 16);
            Array.Copy(enc, 0, all, 16, enc.Length);
            return Convert.ToBase64String(all);
        }
    }

    public static string AESDecrypt(string text, string key)
    {
        if (string.IsNullOrEmpty(text)) return "";
        byte[] all = Convert.FromBase64String(text);
        using (Aes aes = Create(key))
        {
            byte[] iv = new byte[16];
            Array.Copy(all, iv, 16);
            aes.IV = iv;
            using (ICryptoTransform t = aes.CreateDecryptor())
                return Encoding.UTF8.GetString(t.TransformFinalBlock(all, 16, all.Length - 16));
        }
    }

    static Aes Create(string key)
    {
        Aes aes = Aes.Create();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        using (SHA256 sha = SHA256.Create()) aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
        return aes;
    }
}
