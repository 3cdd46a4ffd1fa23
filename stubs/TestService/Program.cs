// Stand-in for the web site with the domain service: answers the client's queries from a data file in the data contract's XML form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace TestSL4WithRIA.TestService
{
    public static class Program
    {
        // Arguments: the address to listen on, such as http://127.0.0.1:5080/, and the data file.
        public static void Main(string[] args)
        {
            Program.Listen(args[0], args[1]);
            Console.WriteLine("Listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Listen(string address, string dataFile)
        {
            XElement data = XElement.Load(dataFile);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            Thread thread = new Thread(delegate()
            {
                while (true)
                {
                    Program.Answer(listener.GetContext(), data);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static void Answer(HttpListenerContext context, XElement data)
        {
            string path = context.Request.Url.AbsolutePath;
            string id = context.Request.QueryString["id"];
            IEnumerable<XElement> found = null;
            if (path.EndsWith("/TestSL4WithRIA-Web-TestService.svc/GetDataObjects"))
            {
                found = data.Elements();
            }
            else if (path.EndsWith("/TestSL4WithRIA-Web-TestService.svc/GetDataObject") && id != null)
            {
                found = data.Elements().Where(o => (string)o.Element(data.Name.Namespace + "ID") == id);
            }
            if (found == null)
            {
                context.Response.StatusCode = 404;
            }
            else
            {
                new XElement(data.Name, found).Save(context.Response.OutputStream);
            }
            context.Response.Close();
        }
    }
}
