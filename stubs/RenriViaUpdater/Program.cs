// Stand-in for RenriViaUpdater.exe, the separate program the pay client starts to replace its
// files. It replaces nothing: it reads RenriViaUpdater.xml beside it, writes the StartArguments
// it found to a line of RenriViaUpdater.log, and exits.
using System;
using System.IO;
using System.Xml;

namespace RenriViaUpdater
{
    static class Program
    {
        static void Main()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var cfg = new XmlDocument();
            cfg.Load(Path.Combine(dir, "RenriViaUpdater.xml"));
            XmlNode args = cfg.SelectSingleNode("cfg/StartArguments");
            File.AppendAllText(Path.Combine(dir, "RenriViaUpdater.log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " StartArguments=" + (args == null ? "" : args.InnerText) + Environment.NewLine);
        }
    }
}
