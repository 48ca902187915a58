/*
 * Supplies the factory for the cache: builds an XmlSerializer for each Type key.
 */
using System;
namespace TorneFen.CarUtils.Serialization {
    public class XmlSerializerCache : TorneFen.CarUtils.Cahing.ImmutableCache< Type,ISerializer> {
        protected override ISerializer Create(Type key) {
            return new XmlSerializer(key);
        }
    }
}
