using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using AliV2CR;
using Xunit;

namespace AliV2CR.Tests
{
    /// <summary>
    /// A till's folder: the built program copied into a new folder with the input files a test
    /// writes. It starts the program as the till does, or drives a scenario of InApp in it, and
    /// reads the outcome. The stand-in pay server is started once for all tests.
    /// </summary>
    public sealed class Till : IDisposable
    {
        static readonly PayServer.PayServer server;
        public static readonly string Packages = Path.Combine(Path.GetTempPath(), "renrivia-packages-" + Process.GetCurrentProcess().Id);

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "renrivia-till-" + Guid.NewGuid().ToString("N"));
        public string Output { get; private set; }
        /// <summary>The X display the program is started on; the tests' own one when null.</summary>
        public string Display;

        static Till()
        {
            Directory.CreateDirectory(Packages);
            server = new PayServer.PayServer(Packages);
            server.Start();
        }

        public Till(params string[] iniLines)
        {
            Directory.CreateDirectory(Dir);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                if (Path.GetFileName(file) != "RenriViaUpdater.exe")
                {
                    File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
                }
            }
            Write("RenriViaInput.ini", "[ZalreNo]\n" + string.Join("\n", iniLines) + "\n");
        }

        public void Write(string name, string content)
        {
            File.WriteAllText(Path.Combine(Dir, name), content, new UTF8Encoding(false));
        }

        public string Read(string name)
        {
            string path = Path.Combine(Dir, name);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        public string Result(string key)
        {
            return SIIniFile.GetLocalSysParam("ZalreNo", key, "", Path.Combine(Dir, GParam.ResultIniName));
        }

        public string Log { get { return Read(Path.Combine("ZalreNoLog", "RenriVia_" + DateTime.Today.ToString("yyyyMMdd") + ".txt")); } }

        public string HistoryFile { get { return Path.Combine("ZalreNoHistoryOrder", "ZalreNoHistoryOrder_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"); } }

        /// <summary>Starts AliV2CR.exe with the argument, as the till does, and waits for it.</summary>
        public int Run(string arg, int seconds = 60)
        {
            return Start("AliV2CR.exe \"" + arg + "\"", seconds);
        }

        /// <summary>Starts the program through InApp, which runs the named scenario in it.</summary>
        public void Drive(string scenario, string arg, int seconds = 60)
        {
            int code = Start("AliV2CR.Tests.exe " + scenario + " \"" + arg + "\"", seconds);
            Assert.True(code == 0, "scenario " + scenario + " failed:\n" + Output + "\nlog:\n" + Log);
        }

        int Start(string commandLine, int seconds)
        {
            var info = new ProcessStartInfo("mono", "--debug " + commandLine)
            {
                WorkingDirectory = Dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (Display != null)
            {
                info.EnvironmentVariables["DISPLAY"] = Display;
            }
            var output = new StringBuilder();
            using (Process p = Process.Start(info))
            {
                p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                bool ended = p.WaitForExit(seconds * 1000);
                if (!ended)
                {
                    p.Kill();
                }
                p.WaitForExit();
                Output = output.ToString();
                Assert.True(ended, commandLine + " did not end within " + seconds + " s:\n" + Output + "\nlog:\n" + Log);
                return p.ExitCode;
            }
        }

        /// <summary>Pays an order at the stand-in server, as an earlier sale of this till did.</summary>
        public static string PayOrder(string outTradeNo, string amount)
        {
            var order = new PrivaTro.ZalreNoInfo { evmetor_pay_id = "PAY001", auth_code = "288888888888888888", out_trade_no = outTradeNo, total_amount = amount };
            string reply = MU.HttpReq("http://127.0.0.1:18111/zalreno/tradepay", Newtonsoft.Json.JsonConvert.SerializeObject(ZalreNo.ZalreNoUtil.MakeModel(order)));
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PrivaTro.ZalreNoRetInfo>(reply).trade_no;
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
