/*
 * Hands out message senders: web service senders come from one shared cache, so equal arguments
 * return the same compiled sender, while each MSMQ call builds a new one.
 */
using TorneFen.CarUtils.Messaging.Sender;

namespace TorneFen.CarUtils.Messaging
{
    public static class MessageSenderFactory
    {
        private static readonly WebServiceMessageSenderCache _webServiceMessageSenderCache = new WebServiceMessageSenderCache();

        public static IMessageSender CreateWebServiceMessageSender(string wsdlUrl, string className, string methodName)
        {
            return _webServiceMessageSenderCache.Get(wsdlUrl, className, methodName);
        }

        public static IMessageSender CreateMsmqMessageSender(string queuePath)
        {
            // The returned sender implements IDisposable, and the factory keeps no reference to
            // it.
            return new MsmqMessageSender(queuePath);
        }
    }

}
