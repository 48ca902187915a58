/*
 * Runs a local message service on a fixed port and sends strings to it through senders that
 * MessageSenderFactory builds from a WSDL address, a service name and a method name. The service
 * is disposed at the end of the using block. Received records the messages that arrived, in order.
 */
using System;
using System.IO;
using System.Net;
using TorneFen.CarUtils.Messaging;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    public class WebServiceMessageSenderTests
    {
        [Fact]
        public void SendsMessagesToTheServiceInOrder()
        {
            using (var service = new MessageService.MessageService("http://127.0.0.1:18731/"))
            {
                var url = "http://127.0.0.1:18731/MessageService.asmx";
                var sender = MessageSenderFactory.CreateWebServiceMessageSender(url + "?wsdl", "MessageService", "Receive");

                Assert.True(sender.Send("<a>1</a>"));
                Assert.True(sender.Send("二"));
                Assert.Equal(new[] { "<a>1</a>", "二" }, service.Received);
                // The same three arguments return the cached sender. An unknown method name makes
                // Send return false instead of throwing.
                Assert.Same(sender, MessageSenderFactory.CreateWebServiceMessageSender(url + "?wsdl", "MessageService", "Receive"));
                Assert.False(MessageSenderFactory.CreateWebServiceMessageSender(url + "?wsdl", "MessageService", "Missing").Send("x"));

                // A service named System gives a proxy that does not compile: nothing can be sent.
                var wsdl = Path.GetTempFileName();
                File.WriteAllText(wsdl, new WebClient().DownloadString(url + "?wsdl").Replace("service name=\"MessageService\"", "service name=\"System\""));
                Assert.False(MessageSenderFactory.CreateWebServiceMessageSender(new Uri(wsdl).AbsoluteUri, "System", "Receive").Send("x"));
                // The failed send leaves the count at the two earlier messages.
                Assert.Equal(2, service.Received.Count);
                File.Delete(wsdl);
            }
        }
    }
}
