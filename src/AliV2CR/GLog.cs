/*
 * Appends timestamped lines to per-day text files in a ZalreNoLog folder beside the executing
 * assembly. WLog writes the general log and WUpdateLog writes a separate updater log. Both take
 * the same lock, so within one process their writes never overlap. Both swallow every error, so a
 * logging call cannot throw to its caller. Each call opens the file in append mode, writes one
 * line and closes it.
 */
using System;
using System.Reflection;
using System.IO;

namespace AliV2CR
{
    public class GLog
    {
        /// <summary>
        /// Shared by both writers, so it only serializes calls inside this process and does not
        /// coordinate other processes writing the same files.
        /// </summary>
        private static object _lock_log = new object();

        //写入日志
        public static void WLog(string strLog)
        {
            lock (_lock_log)
            {
                try
                {
                    string _assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
                    // One file per calendar day under ZalreNoLog next to the executing assembly.
                    // The yyyyMMdd stamp rolls the file over at midnight.
                    string log_dir = _assemblyDir + "\\ZalreNoLog\\RenriVia_" + DateTime.Today.ToString("yyyyMMdd") + ".txt";
                    // Cut at the last backslash, which leaves the ZalreNoLog folder.
                    string fdir = log_dir.Substring(0, log_dir.LastIndexOf("\\"));
                    if (!Directory.Exists(fdir))
                        Directory.CreateDirectory(fdir);

                    //写日志文件
                    using (FileStream fs = new FileStream(log_dir, FileMode.Append, FileAccess.Write))
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        // The millisecond timestamp comes first, then a space, then the text as
                        // given.
                        sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + strLog);
                    }
                }
                catch { }
            }
        }

        public static void WUpdateLog(string strLog)
        {
            lock (_lock_log)
            {
                try
                {
                    string _assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
                    // The date comes from DateTime.Now rather than Today, and the name carries an
                    // _A suffix, so this log never shares a file with WLog.
                    string log_dir = string.Format("{0}\\ZalreNoLog\\RenriViaUpdaterLog_{1}_A.txt", _assemblyDir, DateTime.Now.ToString("yyyyMMdd"));
                    string fdir = log_dir.Substring(0, log_dir.LastIndexOf("\\"));
                    if (!Directory.Exists(fdir))
                        Directory.CreateDirectory(fdir);

                    //写日志文件
                    using (FileStream fs = new FileStream(log_dir, FileMode.Append, FileAccess.Write))
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + strLog);
                    }
                }
                catch { }
            }
        }
    }//class end
}
