// Stand-in for the Appnext offer wall, an ad service: a small HTTP server on this machine's
// loopback address. It serves the banners of offerwall.xml (the first cnt of them) with
// {host} made its own address, and the placeholder pictures and app pages they name.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;

namespace Appnext
{
    public class OfferWall
    {
        static OfferWall running;
        HttpListener listener = new HttpListener();

        public string Url { get; private set; }

        // The one server of the run, started on first use.
        public static OfferWall Start()
        {
            if (running == null)
            {
                running = new OfferWall();
            }
            return running;
        }

        OfferWall()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        void Serve(IAsyncResult result)
        {
            HttpListenerContext context = listener.EndGetContext(result);
            listener.BeginGetContext(Serve, null);
            string folder = Path.Combine(AppContext.BaseDirectory, "Appnext");
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            if (path.EndsWith(".png"))
            {
                body = File.ReadAllBytes(Path.Combine(folder, "blank.png"));
                context.Response.ContentType = "image/png";
            }
            else if (path.StartsWith("/app/"))
            {
                body = Encoding.UTF8.GetBytes("App page " + path.Substring(5));
            }
            else
            {
                body = Encoding.UTF8.GetBytes(Feed(File.ReadAllText(Path.Combine(folder, "offerwall.xml")), context.Request.QueryString["cnt"]));
                context.Response.ContentType = "text/xml";
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        string Feed(string xml, string count)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml.Replace("{host}", Url));
            int limit;
            if (int.TryParse(count, out limit))
            {
                XmlNodeList banners = doc.GetElementsByTagName("banner");
                for (int i = banners.Count - 1; i >= limit; i--)
                {
                    banners[i].ParentNode.RemoveChild(banners[i]);
                }
            }
            return doc.OuterXml;
        }
    }
}
