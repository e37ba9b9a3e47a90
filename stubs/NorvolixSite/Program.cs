// Stand-in for the Norvolix web site, which can't be had here: a small HttpListener server on
// 127.0.0.1 that does the site's work for the uploader (see SiteServer).
using System;
using System.IO;
using System.Threading;

namespace NorvolixSite
{
    static class Program
    {
        /// <summary>
        /// NorvolixSite.exe [--port 8787] [--store folder] [--data SiteData.xml]
        /// </summary>
        static int Main(string[] args)
        {
            int port = 8787;
            string store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "store");
            string dataFile = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--store")
                    store = args[i + 1];
                else if (args[i] == "--data")
                    dataFile = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: NorvolixSite.exe [--port N] [--store folder] [--data file]");
                    return 2;
                }
            }
            SiteServer server = new SiteServer(port, store);
            server.DataFile = dataFile ?? server.DataFile;
            server.Start();
            Console.WriteLine("Norvolix stand-in listening on {0}, store {1}", server.BaseUrl, Path.GetFullPath(store));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
