using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.IO.Compression;
using Xunit;
using ZalreNo;

namespace AliV2CR.Tests
{
    /// <summary>Check for updates (F6) against the stand-in version server and updater.</summary>
    public class UpdateTests
    {
        const string Arg = "PAY001[sp]25.00[sp]127.0.0.1";

        static void Package(string name, string entry, byte[] content)
        {
            using (var zip = ZipFile.Open(Path.Combine(Till.Packages, name), ZipArchiveMode.Create))
            using (Stream stream = zip.CreateEntry(entry).Open())
            {
                stream.Write(content, 0, content.Length);
            }
        }

        /// <summary>
        /// The package folder is shared by every till in the process. Clearing it first makes each
        /// test offer exactly the versions it lists.
        /// </summary>
        static void Packages(params string[] clientVersions)
        {
            foreach (string old in Directory.GetFiles(Till.Packages))
            {
                File.Delete(old);
            }
            foreach (string version in clientVersions)
            {
                Package("RenriVia_" + version + ".zip", "readme.txt", new byte[] { 1, 2, 3 });
            }
        }

        [Fact]
        public void NewerVersionIsDownloadedAndHandedToTheUpdater()
        {
            Packages("0.9.0.0", "9.9.9.9");
            // The real RenriViaUpdater.exe from the test folder is packaged here, because Till
            // leaves it out of each till folder.
            Package("renriVia_updater_1.0.0.1.zip", "RenriViaUpdater.exe", File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenriViaUpdater.exe")));
            using (var till = new Till(PayWindowTests.Ini, "flow_no=5001", "ver_api_url=http://127.0.0.1:18110/Version/GetVer"))
            {
                till.Drive("UpdateTests.CheckForUpdate", Arg);
                Assert.Contains("message: 已检测到新版本9.9.9.9，是否升级？", till.Output);
                Assert.Contains("message: 升级包已下载完成，是否立即升级？", till.Output);
                Assert.True(File.Exists(Path.Combine(till.Dir, "RenriVia.zip")));
                // The updater's XML must carry the program's own start argument, so it can start
                // the program again with it.
                Assert.Contains("<StartArguments>" + Arg + "</StartArguments>", till.Read("RenriViaUpdater.xml"));
                // The updater runs on after the program exits, so its log line is polled for up to
                // 20 seconds.
                InApp.WaitFor(() => till.Read("RenriViaUpdater.log").Contains("StartArguments=" + Arg), "the updater's log line", 20);
            }
        }

        static void CheckForUpdate(InApp app)
        {
            InApp.Press(app.Window<FrmMain>(), Keys.F6);
            // This wait is longer, because the download and the two prompts happen before the
            // exit.
            app.WaitForExit(60);
        }

        [Theory]
        [InlineData("http://127.0.0.1:18110/Version/GetVer", "label: 无新版本！")]
        [InlineData("http://127.0.0.1:18119/Version/GetVer", "message: 检查更新时出错：")]
        public void NoUpdateIsReported(string versionServer, string shown)
        {
            Packages("0.9.0.0");
            using (var till = new Till(PayWindowTests.Ini, "flow_no=5002", "ver_api_url=" + versionServer))
            {
                till.Drive("UpdateTests.CheckWithoutUpdate", Arg);
                Assert.Contains(shown, till.Output);
                Assert.False(File.Exists(Path.Combine(till.Dir, "RenriVia.zip")));
            }
        }

        static void CheckWithoutUpdate(InApp app)
        {
            FrmMain main = app.Window<FrmMain>();
            Label label = InApp.Part<Label>(main, "lblUpdateMsg");
            InApp.Press(main, Keys.F6);
            // The wait stops at whichever outcome comes first: the no-new-version label, or any
            // message shown.
            InApp.WaitFor(() => InApp.Ui(main, () => label.Text) == "无新版本！" || app.Shown.Length > 0, "the outcome");
            // Printed with a "label: " prefix so that the outer test can find it in Output.
            Console.WriteLine("label: " + InApp.Ui(main, () => label.Text));
            InApp.Press(main, Keys.Escape);
            app.WaitForExit();
        }

        [Fact]
        public void DownloadReplacesALongerFileOfTheSameName()
        {
            Packages("9.9.9.9");
            string file = Path.Combine(Path.GetTempPath(), "renrivia-download-" + Guid.NewGuid().ToString("N"));
            // The existing file has 4096 zero bytes, more than the package. Equal contents
            // afterwards show that no tail of the old file is left.
            File.WriteAllBytes(file, new byte[4096]);
            MU.DownLoadFile("http://127.0.0.1:18110/Version/Download/RenriVia_9.9.9.9.zip", file);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Till.Packages, "RenriVia_9.9.9.9.zip")), File.ReadAllBytes(file));
            File.Delete(file);
        }

        [Fact]
        public void UnZipPutsEntriesIntoTheFolderAndSkipsEntriesLeavingIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "renrivia-unzip-" + Guid.NewGuid().ToString("N"));
            string zipFile = Path.Combine(dir, "p.zip");
            Directory.CreateDirectory(dir);
            using (var zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                // The backslash entry must land as a.txt directly in out, and the nested slash
                // entry keeps its folders. The "../" entry must not be written outside out.
                foreach (string entry in new[] { "pkg\\a.txt", "../evil.txt", "lib/sub/b.txt" })
                {
                    using (Stream stream = zip.CreateEntry(entry).Open())
                    {
                        // Byte 65 is "A", the text each extracted file is expected to hold.
                        stream.WriteByte(65);
                    }
                }
            }
            SICommonFun.UnZip(zipFile, Path.Combine(dir, "out"));
            Assert.Equal("A", File.ReadAllText(Path.Combine(dir, "out", "a.txt")));
            Assert.Equal("A", File.ReadAllText(Path.Combine(dir, "out", "lib", "sub", "b.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
            Directory.Delete(dir, true);
        }
    }
}
