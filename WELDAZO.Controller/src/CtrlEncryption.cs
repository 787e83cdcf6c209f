using System;
using System.Security.Cryptography;
using System.Text;

namespace WELDAZO.Controller
{
    /// <summary>
    /// Triple DES encryption of URL parameters. The key is the MD5 hash of the app setting
    /// EncryptKey; text is UTF-8, cipher text is Base64, ECB mode with PKCS7 padding.
    /// </summary>
    public class CtrlEncryption
    {
        /// <summary>
        /// 加解密金鑰的 AppSetting 名稱
        /// </summary>
        public const string EncryptKeyName = "EncryptKey";

        /// <summary>
        /// 以 EncryptKey 建立 3DES 演算法物件
        /// </summary>
        private static TripleDESCryptoServiceProvider _CreateProvider()
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(CtrlWebConfig.GetAppSetting(EncryptKeyName)));
            }
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }

        /// <summary>
        /// 取得 3DES 加密後的 Base64 字串
        /// </summary>
        /// <param name="PlainText">明文</param>
        public static string Get3DESEncryptedText(string PlainText)
        {
            using (TripleDESCryptoServiceProvider des = _CreateProvider())
            {
                byte[] data = Encoding.UTF8.GetBytes(PlainText);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 取得 3DES 解密後的明文
        /// </summary>
        /// <param name="EncryptedText">Base64 加密字串</param>
        public static string Get3DESDecryptedText(string EncryptedText)
        {
            using (TripleDESCryptoServiceProvider des = _CreateProvider())
            {
                byte[] data = Convert.FromBase64String(EncryptedText);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
