/*
 * Encrypts a string with DES using the provider's default mode and padding and returns the
 * ciphertext as uppercase hex, and DesDecrypt reverses that; both methods build key and IV from
 * the same ASCII bytes of sKey, so text decrypts only with the sKey it was encrypted with.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Portal
{
    public class DES
    {
        public string DesEncrypt(string pToEncrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputBytes = Encoding.Default.GetBytes(pToEncrypt);
            // sKey must encode to exactly 8 ASCII bytes, since both the DES key and the IV must be
            // 8 bytes, or these setters throw.
            des.Key = Encoding.ASCII.GetBytes(sKey);
            des.IV = Encoding.ASCII.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputBytes, 0, inputBytes.Length);
            // FlushFinalBlock writes the padded last block; without it ms would lack the final
            // bytes of ciphertext.
            cs.FlushFinalBlock();
            StringBuilder result = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // Each byte becomes two hex digits, for example 0x0A becomes "0A", so the result
                // is twice the ciphertext length.
                result.AppendFormat("{0:X2}", b);
            }
            return result.ToString();
        }

        public string DesDecrypt(string pToDecrypt, string sKey)
        {
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                // The input is read as pairs of hex digits, so an odd trailing character is
                // dropped: "0A1" yields the single byte 0x0A.
                byte[] inputBytes = new byte[pToDecrypt.Length / 2];
                for (int i = 0; i < pToDecrypt.Length / 2; i++)
                {
                    int value = Convert.ToInt32(pToDecrypt.Substring(i * 2, 2), 16);
                    inputBytes[i] = (byte)value;
                }
                des.Key = Encoding.ASCII.GetBytes(sKey);
                des.IV = Encoding.ASCII.GetBytes(sKey);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputBytes, 0, inputBytes.Length);
                cs.FlushFinalBlock();
                return Encoding.Default.GetString(ms.ToArray());
            }
            catch
            {
                // Bad hex, a wrong key length or padding that does not check out all return an
                // empty string, so callers cannot tell failure from empty plaintext.
                return "";
            }
        }
    }
}
