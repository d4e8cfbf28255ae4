/*
 * Declares native entry points in two unmanaged libraries for version text, encryption and
 * decryption. Each export writes its text result into a caller-supplied StringBuilder, and the int
 * argument gives that buffer's size.
 */
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace AliV2CR
{
    public class RsaHelper
    {
        [DllImport("LibBarcodePay.dll")]//加密
        public static extern bool RsaEncrypt(string lpszData, StringBuilder lpszCipherText, int dwCipherTextSize);


        [DllImport("LibBarcodePay.dll")]
        public static extern void LibVersion(StringBuilder lpszCipherText, int dwCipherTextSize);


        /// <summary>
        /// EntryPoint binds the second library's LibVersion export under a different managed name,
        /// because the class cannot declare two methods with the same name and signature.
        /// </summary>
        [DllImport("LibBarcodePay2.dll", EntryPoint = "LibVersion")]
        public static extern void LibVersion2(StringBuilder lpszCipherText, int dwCipherTextSize);

        [DllImport("LibBarcodePay2.dll")]//加密
        public static extern bool LibEncrypt(string str, StringBuilder sb, int  dwCipherTextSize);
        [DllImport("LibBarcodePay2.dll")]//解密
        public static extern bool LibDataDecrypt(string lpszCipherText, StringBuilder sb, int dwDataSize);
    }
}
