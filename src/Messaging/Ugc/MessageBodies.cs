/*
 * Keeps a process-wide registry of message body types and lets callers fill it by scanning
 * assemblies. Register passes every type of each given assembly through IsBodyType, and the
 * collection rejects any other type on insert or replace. GetType maps an entity type name to its
 * body type by appending the suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using TorneFen.CarUtils.Messaging.Ugc;

namespace TorneFen.CarUtils.Messaging.Ugc
{
    public static class MessageBodies
    {
        private readonly static MessageBodyTypeCollection _types = new MessageBodyTypeCollection();

        public static MessageBodyTypeCollection Types
        {
            get { return _types; }
        }
    }

    public static class MessageBodyExtensions
    {
        public static void Register(this MessageBodyTypeCollection bodyTypes, params Assembly[] messageBodyAssemblies)
        {
            foreach (var assembly in messageBodyAssemblies)
            {
                // Registering the same assembly twice adds each type twice; GetType still returns
                // the first match.
                var assemblyTypes = assembly.GetTypes().Where(bodyTypes.IsBodyType);

                foreach (var assemblyType in assemblyTypes)
                {
                    bodyTypes.Add(assemblyType);
                }
            }
        }
    }

    public class MessageBodyTypeCollection : System.Collections.ObjectModel.Collection<Type>
    {
        public const string MessageBodyTypeSuffix = "MessageBody";

        public MessageBodyTypeCollection()
        {

        }

        /// <summary>
        /// Items already in the wrapped list are not checked; only later inserts and replacements
        /// go through IsBodyType.
        /// </summary>
        public MessageBodyTypeCollection(IList<Type> list)
            : base(list)
        {

        }

        public virtual Type GetType(string entityType)
        {
            // For example entityType "Topic" looks for a type named TopicMessageBody, ignoring
            // case; null is returned when none is registered.
            string typeName = entityType + MessageBodyTypeSuffix;

            return this.FirstOrDefault(o => string.Equals(o.Name, typeName, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsBodyType(Type type)
        {
            // IsPublic is false for nested types, so only top-level public types qualify;
            // interfaces fail the IsAbstract test.
            return type != null
                && type.IsPublic
                && type.Name.EndsWith(MessageBodyTypeSuffix, StringComparison.OrdinalIgnoreCase)
                && !type.IsAbstract
                && typeof(IMessageBody).IsAssignableFrom(type);
        }

        protected override void InsertItem(int index, Type item)
        {
            if (!IsBodyType(item))
                throw new ArgumentException("item");

            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Type item)
        {
            if (!IsBodyType(item))
                throw new ArgumentException("item");

            base.SetItem(index, item);
        }
    }
}
