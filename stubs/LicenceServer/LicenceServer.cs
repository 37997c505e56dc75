// Stand-in for the licence server, which cannot be had here. It listens on 127.0.0.1, reads an
// activation request as HeapSpace.postdata sends it (the form body is the request text in Base64)
// and always refuses it, naming the product and key it was sent; the reply is Base64 as well.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace LicenceServer
{
    public class LicenceServer
    {
        private readonly HttpListener listener = new HttpListener();

        public LicenceServer(int port)
        {
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Answer(IAsyncResult asyncResult)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(asyncResult);
                listener.BeginGetContext(Answer, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            string request = new StreamReader(context.Request.InputStream).ReadToEnd();
            request = Encoding.UTF8.GetString(Convert.FromBase64String(request));
            string product = Regex.Match(request, "\"p\":\"([^\"]*)\"").Groups[1].Value;
            string key = Regex.Match(request, "\"t\":\\s*\"([^\"]*)\"").Groups[1].Value;
            string reply = string.Format("{{\"errorCode\":\"NA\",\"errorMsg\":\"Key {0} is not activated for {1}\"}}", key, product);
            byte[] body = Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(reply)));
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public static void Main(string[] args)
        {
            var server = new LicenceServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
            server.Start();
            Console.WriteLine("Licence server stand-in on 127.0.0.1, refusing every key; Enter stops it.");
            Console.ReadLine();
            server.Stop();
        }
    }
}
