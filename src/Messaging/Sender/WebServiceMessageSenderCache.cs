/*
 * Keeps one WebServiceMessageSender per address, class and method combination, using the same
 * read-then-write locking as ImmutableCache so each combination is compiled once.
 */
using System.Collections.Generic;
using System.Threading;

namespace TorneFen.CarUtils.Messaging.Sender
{
    
    internal class WebServiceMessageSenderCache
    {
        private readonly Dictionary<string, WebServiceMessageSender> _cache = new Dictionary<string, WebServiceMessageSender>();
        private readonly ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();

        public WebServiceMessageSender Get(string wsdlUrl, string className, string methodName)
        {
            // The three arguments are joined with underscores, so ("u", "Svc", "Push") becomes the
            // key "u_Svc_Push".
            string key = string.Format("{0}_{1}_{2}", wsdlUrl, className, methodName);

            _rwLock.EnterReadLock();

            WebServiceMessageSender sender;
            var found = _cache.TryGetValue(key, out sender);

            _rwLock.ExitReadLock();

            if (found)
                return sender;

            _rwLock.EnterWriteLock();

            try
            {
                if (!_cache.TryGetValue(key, out sender))
                {
                    // Construction downloads and compiles the service while the write lock is
                    // held, so other Get calls wait until it finishes; if it throws, nothing is
                    // stored and a later call retries.
                    sender = Create(wsdlUrl, className, methodName);
                    _cache[key] = sender;
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }

            return sender;
        }

        protected WebServiceMessageSender Create(string wsdlUrl, string className, string methodName)
        {
            return new WebServiceMessageSender(wsdlUrl, className, methodName);
        }
    }
}
