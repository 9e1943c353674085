// Stand-in for SQL Server: a TDS listener on 127.0.0.1 that keeps each database in a SQLite file.
// Usage: dotnet run --project stubs/SqlServer -- PORT DATADIR
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SqlServerStandIn PORT DATADIR");
                return 2;
            }
            var server = new Server(Path.GetFullPath(args[1]), Environment.GetEnvironmentVariable("SQLSTANDIN_LOG") == "1");
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + port + ", data in " + server.DataDir);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var conn = new TdsConnection(client.GetStream(), server);
                new Thread(conn.Run) { IsBackground = true }.Start();
            }
        }
    }
}
