/*
 * Sends two XML messages through the MSMQ sender into a new transactional private queue. It then
 * reads the queue directly to check that both arrived in order with the same XML and that nothing
 * else was queued.
 */
using System;
using System.Messaging;
using System.Xml;
using System.Xml.Linq;
using TorneFen.CarUtils.Messaging;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    public class MsmqMessageSenderTests
    {
        [Fact]
        public void SendsXmlMessagesToATransactionalQueueInOrder()
        {
            var path = @".\private$\ugc-" + Guid.NewGuid().ToString("N");
            MessageQueue.Create(path, true);
            var messages = new[] { "<Messages><AppId>1</AppId></Messages>", "<Messages><AppId>2</AppId></Messages>" };

            using (var sender = (IDisposable)MessageSenderFactory.CreateMsmqMessageSender(path))
            {
                foreach (var message in messages)
                    Assert.True(((IMessageSender)sender).Send(message));
                // Text that is not XML makes Send throw an XmlException rather than return false.
                Assert.ThrowsAny<XmlException>(() => ((IMessageSender)sender).Send("not xml"));
            }

            using (var queue = new MessageQueue(path) { Formatter = new XmlMessageFormatter(new[] { typeof(XElement) }) })
            {
                foreach (var message in messages)
                    Assert.Equal(XElement.Parse(message).ToString(), ((XElement)queue.Receive(TimeSpan.FromSeconds(10)).Body).ToString());
                // The 500 ms receive timing out shows the rejected message never reached the
                // queue.
                Assert.Throws<MessageQueueException>(() => queue.Receive(TimeSpan.FromMilliseconds(500)));
            }
            MessageQueue.Delete(path);
        }
    }
}
