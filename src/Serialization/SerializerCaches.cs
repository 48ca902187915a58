/*
 * Holds one shared XmlSerializerCache, created in the static constructor and replaceable through
 * the setter.
 */
using TorneFen.CarUtils.Serialization;

namespace TorneFen.CarUtils.Serialization {
    public static class SerializerCaches {
        static SerializerCaches() {
            XmlSerializer = new XmlSerializerCache();
        }
        public static XmlSerializerCache XmlSerializer { get; set; }
    }
}
