// Stand-in for the licence server: listens on 127.0.0.1 and refuses every request (activation,
// lock status, access), so no licence, activation or guarantee is ever granted through it.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace LicenseServerStandIn
{
    internal static class Program
    {
        private const string Refusal = "{\"ok\":false,\"code\":\"refused\"}";

        private static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port) || port < 1 || port > 65535)
            {
                Console.Error.WriteLine("usage: LicenseServerStandIn PORT");
                return 2;
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("licence server stand-in: refusing every request on http://127.0.0.1:" + port + "/");

            byte[] body = Encoding.UTF8.GetBytes(Refusal);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    // The request body is read and dropped; nothing in it changes the answer.
                    using (var reader = new StreamReader(context.Request.InputStream))
                        reader.ReadToEnd();
                    Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> 403");
                    context.Response.StatusCode = 403;
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
                finally
                {
                    try { context.Response.Close(); } catch (Exception) { }
                }
            }
        }
    }
}
