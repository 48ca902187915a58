/*
 * Signals that no registered body type matches a message's entity type, formatting its text from
 * that entity type each time Message is read.
 */
using System;

namespace TorneFen.CarUtils.Messaging.Ugc
{
    internal class MessageBodyNotFoundException : Exception
    {
        private string _entityType;

        public MessageBodyNotFoundException(string entityType)
        {
            _entityType = entityType;
        }

        public override string Message
        {
            get
            {
                return string.Format("找不到实体类型{0}对应的MessageBody", _entityType);
            }
        }
    }
}
