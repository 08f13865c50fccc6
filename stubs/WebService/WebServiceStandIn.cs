// Stand-in for the training platform's web service: an HttpListener on 127.0.0.1 that answers "{}" and then keeps the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WebService
{
    public class WebServiceStandIn : IDisposable
    {
        public struct Request
        {
            public string Path;
            public string Body;
        }

        readonly HttpListener listener = new HttpListener();
        readonly List<Request> requests = new List<Request>();

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        public WebServiceStandIn(int port)
        {
            Port = port;
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public List<Request> Requests
        {
            get { lock (requests) return new List<Request>(requests); }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body;
                try
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                    byte[] answer = Encoding.UTF8.GetBytes("{}");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
                catch (Exception) when (!listener.IsListening) { return; }
                lock (requests)
                    requests.Add(new Request { Path = context.Request.Url.AbsolutePath, Body = body });
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
