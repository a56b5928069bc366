// A stand-in for SQL Server, for this program's runs and tests on a machine with no SQL Server.
using System;
using System.Linq;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        /// <summary>
        /// Arguments: the SQLite file, then .sql files to run at start; "--port N" listens on N
        /// instead of 1433.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 1433;
            int at = Array.IndexOf(args, "--port");
            if (at >= 0)
            {
                port = int.Parse(args[at + 1]);
                args = args.Where((a, i) => i != at && i != at + 1).ToArray();
            }
            TdsServer server = new TdsServer(args[0]);
            foreach (string script in args.Skip(1)) server.RunScript(script);
            server.Start(port);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + port + ", storing in " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
