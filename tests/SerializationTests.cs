/*
 * Checks that the cached XML serializer round-trips an object with Chinese text, and that the
 * cache returns one instance per type and a different one for another type.
 */
using TorneFen.CarUtils.Serialization;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    public class Serial
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class SerializationTests
    {
        [Fact]
        public void RoundTripsWithOneCachedSerializerPerType()
        {
            var serializer = SerializerCaches.XmlSerializer.Get(typeof(Serial));
            var xml = serializer.Serialize(new Serial { Id = 7, Name = "朗逸" });
            // DeSerialize returns object, so the result is cast back.
            var back = (Serial)serializer.DeSerialize(xml);

            Assert.Equal(7, back.Id);
            Assert.Equal("朗逸", back.Name);
            Assert.Same(serializer, SerializerCaches.XmlSerializer.Get(typeof(Serial)));
            Assert.NotSame(serializer, SerializerCaches.XmlSerializer.Get(typeof(TopicMessageBody)));
        }
    }
}
