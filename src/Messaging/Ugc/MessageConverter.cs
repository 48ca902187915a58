/*
 * Converts UgcMessage objects to and from an XML envelope with a Messages root, a Header of AppId,
 * EntityType and OperateType, and a Body element. Body types come from the MessageBodies registry
 * and go through cached XML serializers, so a body type must be registered before Parse can read
 * it.
 */
using System;

using TorneFen.CarUtils.Messaging;
using TorneFen.CarUtils.Messaging.Ugc;
using TorneFen.CarUtils.Serialization;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace TorneFen.CarUtils.Messaging.Ugc
{
    public class MessageConverter
    {
        private ISerializer GetSerializer(Type bodyType)
        {
            return SerializerCaches.XmlSerializer.Get(bodyType);
        }

        private Type GetBodyType(string entityType)
        {
            return MessageBodies.Types.GetType(entityType);
        }

        public string ToString(UgcMessage message)
        {
            var msgElement = new XElement("Messages");
            var header = new XElement("Header");

            header.Add(new XElement("AppId", message.AppId));
            header.Add(new XElement("EntityType", message.EntityType));
            header.Add(new XElement("OperateType", message.OperateType));

            msgElement.Add(header);

            IMessageBody body = message.Body;
            // The serializer is chosen by the body's runtime type, so a null Body throws here.
            var serializer = GetSerializer(body.GetType());

            string bodyXml = serializer.Serialize(body);

            XElement bodyElement = XElement.Parse(bodyXml);
            // Renaming the serialized root to Body keeps the envelope shape the same for every
            // body type.
            bodyElement.Name = "Body";

            msgElement.Add(bodyElement);

            return msgElement.ToString();
        }

        public UgcMessage Parse(string messageStr)
        {
            XElement element = XElement.Parse(messageStr);
            UgcMessage message = new UgcMessage();

            var header = element.Element("Header");

            // A missing header element throws NullReferenceException and a non-numeric AppId
            // throws FormatException.
            message.AppId = int.Parse(header.Element("AppId").Value);
            message.EntityType = header.Element("EntityType").Value;
            message.OperateType = header.Element("OperateType").Value;

            var bodyElement = element.Element("Body");
            var bodyType = GetBodyType(message.EntityType);

            if (bodyType == null)
            {
                throw new MessageBodyNotFoundException(message.EntityType);
            }
            // Restores a root named after the body type, for example Body becomes TopicMessageBody
            // for entity type Topic, before the XML is handed to that type's serializer.
            bodyElement.Name = bodyType.Name;

            string bodyStr = bodyElement.ToString();

            var serializer = GetSerializer(bodyType);
            IMessageBody body = (IMessageBody)serializer.DeSerialize(bodyStr);

            message.Body = body;

            return message;
        }
    }
}
