/*
 * Sends XML strings to an MSMQ queue as XElement bodies, each in its own single-message
 * transaction, and releases the queue only through Dispose.
 */
using System.Messaging;
using System.Xml.Linq;

namespace TorneFen.CarUtils.Messaging.Sender
{
    public class MsmqMessageSender : IMessageSender, System.IDisposable
    {
        private readonly MessageQueue _queue;

        public MsmqMessageSender(string queuePath)
        {
            _queue = new MessageQueue(queuePath);

            _queue.Formatter = new XmlMessageFormatter(new[] { typeof(XElement) });
        }
        /// <summary>
        /// The finalizer passes false, which releases nothing; only an explicit Dispose closes the
        /// queue.
        /// </summary>
        ~MsmqMessageSender()
        {
            Dispose(false);
        }

        public bool Send(string message)
        {
            Message msg = new Message();

            // Parse throws on text that is not well-formed XML, so nothing is queued for it; Send
            // otherwise reports true or throws.
            XElement msgElement = XElement.Parse(message);

            msg.Body = msgElement;

            _queue.Send(msg, MessageQueueTransactionType.Single);

            return true;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                _queue.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }


    }
}
