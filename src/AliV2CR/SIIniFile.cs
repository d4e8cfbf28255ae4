/*
 * Reads and writes key values in ini files through the Win32 profile-string functions exported by
 * kernel32. Each call takes the section, key and file path, so callers can target any ini file.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace AliV2CR
{
    public class SIIniFile
    {
        //ini方法声明，依赖kernel32.dll
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string strSection,
                                                             string strKey,
                                                             string strVal,
                                                             string strFilePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string strSection,
                                                          string strKey,
                                                          string strDef,
                                                          StringBuilder retVal,
                                                          int intSize,
                                                          string strfilePath);
        public static long SetLocalSysParam(string section, string key, string value,string filePath)
        {
            // The native int result, nonzero on success and zero on failure, is returned widened
            // to long.
            return WritePrivateProfileString(section, key, value, filePath);
        }

        public static string GetLocalSysParam(string section, string key, string def, string filePath)
        {
            StringBuilder temp = new StringBuilder(255);
            // Reads at most 254 characters plus the terminator into the 255-size buffer, so longer
            // values come back cut short; a missing key or file yields def.
            GetPrivateProfileString(section, key, def, temp, 255, filePath);
            return temp.ToString();
        }
    }//class end
    
}
