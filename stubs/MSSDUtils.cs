// Stand-in for the maker's MSSDUtils library, which can't be had here: only the members that this
// program calls, written from their callers (strings split by a separator, the INI reader, number
// conversion and the user key encryption).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MSSDUtils
{
    public static class cStrings
    {
        // Separator of the fields of the ACL columns (ASCII 7).
        public const char sMSSSEPACL = (char)7;

        // The text as an SQL string literal, its single quotes doubled.
        public static string sysQuotedStr(string sText)
        {
            return "'" + (sText ?? "").Replace("'", "''") + "'";
        }

        // Field iRank (from 1) of sText split by cSep; "" past the last field.
        public static string sysExtractString(string sText, int iRank, char cSep)
        {
            string[] aFields = (sText ?? "").Split(cSep);
            return iRank >= 1 && iRank <= aFields.Length ? aFields[iRank - 1] : "";
        }

        // sText with field iRank (from 1) set to sValue, adding empty fields as needed.
        public static string sysSetString(string sText, int iRank, string sSep, string sValue)
        {
            List<string> aFields = new List<string>((sText ?? "").Split(sSep));
            while (aFields.Count < iRank)
                aFields.Add("");
            aFields[iRank - 1] = sValue;
            return string.Join(sSep, aFields);
        }
    }

    public static class cIniFile
    {
        // The value of sKey in [sSection] of the INI file, "" when the file, section or key is
        // missing. Names are compared without case, as Windows does.
        public static string sysIniReadValue(string sFile, string sSection, string sKey)
        {
            sFile = sFile.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(sFile))
                return "";
            bool bInSection = false;
            foreach (string sRaw in File.ReadAllLines(sFile))
            {
                string sLine = sRaw.Trim();
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                    bInSection = string.Equals(sLine.Substring(1, sLine.Length - 2).Trim(), sSection, StringComparison.OrdinalIgnoreCase);
                else if (bInSection && sLine.Contains('=') && string.Equals(sLine.Substring(0, sLine.IndexOf('=')).Trim(), sKey, StringComparison.OrdinalIgnoreCase))
                    return sLine.Substring(sLine.IndexOf('=') + 1).Trim();
            }
            return "";
        }
    }

    public static class cConversions
    {
        // The whole number in the text, 0 when it is not one.
        public static int sysStringToInt(string sText)
        {
            int iValue;
            return int.TryParse((sText ?? "").Trim(), out iValue) ? iValue : 0;
        }
    }

    public static class cEncryption
    {
        // A new RSA key pair, each key as Base64 text.
        public static bool Encrypt_GenerateUserKeyPair(ref string sPublicKey, ref string sPrivateKey, ref string sErro)
        {
            try
            {
                using (RSA oRSA = RSA.Create(2048))
                {
                    sPublicKey = Convert.ToBase64String(oRSA.ExportRSAPublicKey());
                    sPrivateKey = Convert.ToBase64String(oRSA.ExportRSAPrivateKey());
                }
                return true;
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                return false;
            }
        }

        // sText encrypted with AES under a key derived from the password and the key text, as
        // Base64 text of the random IV followed by the cipher text.
        public static bool Encrypt_MSS(string sText, string sPassword, string sKey, ref string sResult, ref string sErro)
        {
            try
            {
                using (Aes oAes = Aes.Create())
                {
                    oAes.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(sPassword), Encoding.UTF8.GetBytes(sKey), 10000, HashAlgorithmName.SHA256, 32);
                    byte[] aCipher = oAes.EncryptCbc(Encoding.UTF8.GetBytes(sText ?? ""), oAes.IV);
                    byte[] aResult = new byte[oAes.IV.Length + aCipher.Length];
                    oAes.IV.CopyTo(aResult, 0);
                    aCipher.CopyTo(aResult, oAes.IV.Length);
                    sResult = Convert.ToBase64String(aResult);
                }
                return true;
            }
            catch (Exception ex)
            {
                sErro = ex.Message;
                return false;
            }
        }
    }
}
