using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Example
{
    /// <summary>
    /// Hosts ASP.NET for this folder and writes the response to one request for Default.aspx,
    /// with the query string given as the first argument, for example "page=13&amp;city=bj".
    /// </summary>
    public class Program : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            var host = (Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/", Directory.GetCurrentDirectory());
            Console.Write(host.Process(args.Length > 0 ? args[0] : string.Empty));
        }

        public string Process(string query)
        {
            var page = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest("Default.aspx", query, page));
            return page.ToString();
        }
    }
}
