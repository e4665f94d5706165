/*
 * Password helpers: a salted SHA-512 hash rendered as lowercase hex, and a Triple DES encryption
 * returned as Base64.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GalreRo.Service
{
  public class User
  {
    public const string GLOBAL_SALT = "quaratia";

    public static string GetHashForClearPass(string clearPassword)
    {
      return ByteArrayToHexString(SHA512.Create().ComputeHash(Encoding.UTF8.GetBytes(GLOBAL_SALT + clearPassword)));
    }

    private static string ByteArrayToHexString(byte[] bytes)
    {
      // Each byte becomes two lowercase hex digits, so a 64-byte SHA-512 hash gives a
      // 128-character string.
      return bytes.Aggregate("", (current, b) => current + $"{b:x2}");
    }

    public static string Encrypt(string toEncrypt)
    {
      // The provider is disposed after the single TransformFinalBlock call, which pads the input
      // and so accepts any length, including empty.
      using (TripleDES provider = GetProvider())
      {
        ICryptoTransform cryptoTransform = provider.CreateEncryptor();
        byte[] bytes = Encoding.UTF8.GetBytes(toEncrypt);
        return Convert.ToBase64String(cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length));
      }
    }
    
    private static TripleDES GetProvider()
    {
      using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
      {
        md5.ComputeHash(Encoding.UTF8.GetBytes(""));
        TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
        tripleDes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(""));        
        
        tripleDes.IV = BitConverter.GetBytes(-2342334238429342342L);
        // With ECB and PKCS7 padding, the output is the input's UTF-8 length rounded up to the
        // next multiple of 8 bytes: 5 bytes become 8, and 8 bytes become 16.
        tripleDes.Mode = CipherMode.ECB;
        tripleDes.Padding = PaddingMode.PKCS7;
        return tripleDes;
      }
    }
  }
}
