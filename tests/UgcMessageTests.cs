/*
 * Round-trips a UGC message through MessageConverter and checks that parsing rejects an entity
 * type with no registered body. TopicMessageBody is the test body type. The static constructor
 * registers it from this assembly, so the registry is filled once before any test here runs.
 */
using System;
using TorneFen.CarUtils.Messaging.Ugc;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    public class TopicMessageBody : IMessageBody
    {
        public int TopicId { get; set; }
        public string Title { get; set; }
    }

    public class UgcMessageTests
    {
        static UgcMessageTests()
        {
            MessageBodies.Types.Register(typeof(TopicMessageBody).Assembly);
        }

        [Fact]
        public void ConvertsARegisteredBodyToXmlAndBack()
        {
            var converter = new MessageConverter();
            var text = converter.ToString(new UgcMessage
            {
                AppId = 3,
                EntityType = "Topic",
                OperateType = "Add",
                Body = new TopicMessageBody { TopicId = 42, Title = "提车作业" }
            });

            // Parse rebuilds the header fields and a typed body from the text that ToString wrote.
            var message = converter.Parse(text);

            Assert.Equal(3, message.AppId);
            Assert.Equal("Topic", message.EntityType);
            Assert.Equal("Add", message.OperateType);
            var body = Assert.IsType<TopicMessageBody>(message.Body);
            Assert.Equal(42, body.TopicId);
            Assert.Equal("提车作业", body.Title);
        }

        [Fact]
        public void UnknownEntityTypesAndNonBodyTypesAreRejected()
        {
            var text = "<Messages><Header><AppId>1</AppId><EntityType>Reply</EntityType><OperateType>Add</OperateType></Header><Body /></Messages>";
            var error = Assert.ThrowsAny<Exception>(() => new MessageConverter().Parse(text));
            Assert.Contains("Reply", error.Message);

            // Adding UgcMessage directly to the registry must fail with ArgumentException.
            Assert.Throws<ArgumentException>(() => MessageBodies.Types.Add(typeof(UgcMessage)));
        }
    }
}
