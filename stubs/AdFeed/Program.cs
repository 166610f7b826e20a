// Stand-in for the custom ad feed server: a small HTTP program on 127.0.0.1 that answers every request
// with the ad JSON file it was started with ({"keyword": "...", "destUrl": "https://..."}).
// Usage: mono AdFeed.exe AD_JSON_FILE [PORT]   (port 8765 by default)
using System;
using System.IO;
using System.Net;
using System.Text;

namespace AdFeed
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: AdFeed AD_JSON_FILE [PORT]");
                return 2;
            }
            byte[] body = Encoding.UTF8.GetBytes(File.ReadAllText(args[0]));
            string port = args.Length > 1 ? args[1] : "8765";
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Ad feed on http://127.0.0.1:" + port + "/ serving " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Console.WriteLine("GET " + context.Request.RawUrl);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
