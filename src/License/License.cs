using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TotalControlLite.Model;

namespace TotalControlLite.License
{
    /// <summary>
    /// The outcome of a licence check, and the text the invalid-licence window shows.
    /// </summary>
    public class LicenseResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// A licence is License.lic beside the settings file: the base64 RSA signature (SHA-256,
    /// PKCS#1) of this machine's name, made with the key whose public half is held here.
    /// </summary>
    public static class License
    {
        private const string PublicKeyModulus = "0v6JqnMrnauQXytNi4Pjwmr6fmH7Cestc4E9qQupgzOW+NTNJjrj4IJ1hiI0HiNyvTO4fhVKlhDDxTyu7gjeb7nIptC8BkBPt5bnsiVpLfvl7ypGQc/4KhH/1MRIQMXmmykq34QtqrfH17+wHc80P3hMYuV1Kw50nBHKyBBIJnhok//VeccY3C4cTGDTIbalZJOU7ypZYdvFvNECuTzvQJew9l24D4PNGOIm4RMCPyI699EFuvhK2beIprPMnEJlQ0g+rp6e1Y9APb4cNMsdfLkbsmdH3JNQMy2koO00GPNAvfZaDllKSWEKRU8OY3WzvoUmMJkyttHPM2tSk1sEGQ==";

        public static LicenseResult ValidateLicense()
        {
            string path = Path.Combine(Settings.ConfigFolder, "License.lic");
            if (!File.Exists(path))
            {
                return new LicenseResult { Success = false, Message = "No licence file was found for this Point Of Sale." };
            }
            try
            {
                byte[] signature = Convert.FromBase64String(File.ReadAllText(path).Trim());
                using (RSA rsa = RSA.Create())
                {
                    rsa.ImportParameters(new RSAParameters { Modulus = Convert.FromBase64String(PublicKeyModulus), Exponent = new byte[] { 1, 0, 1 } });
                    if (rsa.VerifyData(Encoding.UTF8.GetBytes(Environment.MachineName), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                    {
                        return new LicenseResult { Success = true, Message = "The licence is valid." };
                    }
                }
            }
            catch (FormatException)
            {
            }
            catch (CryptographicException)
            {
            }
            return new LicenseResult { Success = false, Message = "The licence is not valid for this Point Of Sale." };
        }
    }
}
