/*
 * Starts the program as a single instance guarded by a named mutex, then keeps the first
 * command-line argument in GParam.argsStr. It installs exception handlers that log through GLog
 * using MU.GED, and reads an ini flag to decide on visual styles. It runs FrmMain on the STA main
 * thread, and releases the mutex when the application exits.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace AliV2CR
{
    static class Program
    {
        private static Mutex appMutex;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string MutexOwnerName = "RenriVia";
            string onlyOneRunMsg = "思迅支付服务已开启，进程为" + MutexOwnerName + "！";
            bool createMutexNew;
            // Requests initial ownership. createMutexNew is false when another process already
            // created a mutex of this name, and in that case ownership is not granted.
            appMutex = new Mutex(true, MutexOwnerName, out createMutexNew);
            if (!createMutexNew)
            {
                // Only the handle is closed here, because this process never owned the mutex and
                // ReleaseMutex would throw.
                appMutex.Close();
                appMutex = null;
                GLog.WLog(onlyOneRunMsg);
                return;
            }
            // Only the first argument is kept, and any others are ignored.
            if (args != null && args.Length > 0)
            {
                GParam.argsStr = args[0];
            }
            try
            {
                // This must be set before any form is created, or WinForms throws. It routes
                // UI-thread exceptions to Application_ThreadException instead of ending the
                // process.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                Application.ApplicationExit += new EventHandler(OnApplicationExit);

                string configPath = Path.Combine(Application.StartupPath, GParam.InputIniName);
                // The default "1" means a missing key or file still enables visual styles, and
                // only an explicit "0" turns them off.
                if (SIIniFile.GetLocalSysParam(GParam.IniSectionName, "EnableVisualStyles", "1", configPath) != "0")
                {
                    Application.EnableVisualStyles();
                }
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FrmMain());
            }
            catch (Exception ex)
            {
                GLog.WLog("Program Main:" + MU.GED(ex));
                MessageBox.Show("Main:" + ex.Message);
            }
        }

        /// <summary>
        /// Handles exceptions from non-UI threads. After this handler runs, the process can still
        /// terminate.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                GLog.WLog("CurrentDomain_UnhandledException:" + MU.GED(ex));
                MessageBox.Show(ex.Message);
            }
        }

        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Exception ex = e.Exception;
            if (ex != null)
            {
                GLog.WLog("Application_ThreadException:" + MU.GED(ex));
                MessageBox.Show(ex.Message);
            }
        }

        //进程退出的时候  释放Mutex
        private static void OnApplicationExit(object sender, EventArgs e)
        {
            RelMutex();
        }

        /// <summary>
        /// ReleaseMutex throws if the calling thread does not own the mutex. The catch hides that,
        /// so a call from another thread or a second call does nothing visible.
        /// </summary>
        public static void RelMutex()
        {
            try
            {
                if (appMutex != null)
                {
                    appMutex.ReleaseMutex();
                    appMutex.Close();
                }
            }
            catch (Exception) { }
        }
    }
}
