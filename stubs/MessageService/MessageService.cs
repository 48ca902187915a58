// Stand-in for a SOAP web service that the web service message sender sends to: it listens on a
// loopback address and port that its caller chooses, answers GET with the WSDL of a service named
// MessageService with one document/literal operation Receive(string message), and on each SOAP
// POST keeps the message, in the order received, and prints it on a line of its own.
// Standalone: mono MessageService.exe PORT. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace MessageService
{
    public class MessageService : IDisposable
    {
        private static readonly XNamespace Tns = "http://tempuri.org/";
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<string> _received = new List<string>();

        /// <param name="prefix">For example http://127.0.0.1:8731/</param>
        public MessageService(string prefix)
        {
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public IList<string> Received
        {
            get { lock (_received) return _received.ToArray(); }
        }

        public static void Main(string[] args)
        {
            var url = "http://127.0.0.1:" + args[0] + "/MessageService.asmx";
            using (new MessageService("http://127.0.0.1:" + args[0] + "/"))
            {
                Console.WriteLine("WSDL: " + url + "?wsdl");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }

                string answer;
                if (context.Request.HttpMethod == "GET")
                {
                    answer = Wsdl.Replace("{location}", context.Request.Url.GetLeftPart(UriPartial.Path));
                }
                else
                {
                    var message = XDocument.Load(context.Request.InputStream).Descendants(Tns + "message").First().Value;
                    lock (_received)
                        _received.Add(message);
                    Console.WriteLine(message);
                    answer = Response;
                }

                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private const string Response = @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">
  <soap:Body><ReceiveResponse xmlns=""http://tempuri.org/"" /></soap:Body>
</soap:Envelope>";

        private const string Wsdl = @"<?xml version=""1.0"" encoding=""utf-8""?>
<wsdl:definitions xmlns:soap=""http://schemas.xmlsoap.org/wsdl/soap/"" xmlns:s=""http://www.w3.org/2001/XMLSchema"" xmlns:tns=""http://tempuri.org/"" xmlns:wsdl=""http://schemas.xmlsoap.org/wsdl/"" targetNamespace=""http://tempuri.org/"">
  <wsdl:types>
    <s:schema elementFormDefault=""qualified"" targetNamespace=""http://tempuri.org/"">
      <s:element name=""Receive"">
        <s:complexType><s:sequence><s:element minOccurs=""0"" maxOccurs=""1"" name=""message"" type=""s:string"" /></s:sequence></s:complexType>
      </s:element>
      <s:element name=""ReceiveResponse""><s:complexType /></s:element>
    </s:schema>
  </wsdl:types>
  <wsdl:message name=""ReceiveSoapIn""><wsdl:part name=""parameters"" element=""tns:Receive"" /></wsdl:message>
  <wsdl:message name=""ReceiveSoapOut""><wsdl:part name=""parameters"" element=""tns:ReceiveResponse"" /></wsdl:message>
  <wsdl:portType name=""MessageServiceSoap"">
    <wsdl:operation name=""Receive""><wsdl:input message=""tns:ReceiveSoapIn"" /><wsdl:output message=""tns:ReceiveSoapOut"" /></wsdl:operation>
  </wsdl:portType>
  <wsdl:binding name=""MessageServiceSoap"" type=""tns:MessageServiceSoap"">
    <soap:binding transport=""http://schemas.xmlsoap.org/soap/http"" />
    <wsdl:operation name=""Receive"">
      <soap:operation soapAction=""http://tempuri.org/Receive"" style=""document"" />
      <wsdl:input><soap:body use=""literal"" /></wsdl:input>
      <wsdl:output><soap:body use=""literal"" /></wsdl:output>
    </wsdl:operation>
  </wsdl:binding>
  <wsdl:service name=""MessageService"">
    <wsdl:port name=""MessageServiceSoap"" binding=""tns:MessageServiceSoap""><soap:address location=""{location}"" /></wsdl:port>
  </wsdl:service>
</wsdl:definitions>";
    }
}
