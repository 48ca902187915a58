namespace TorneFen.CarUtils.Messaging.Ugc
{
    /// <summary>
    /// Marks a UGC message body. Only the type is used: MessageBodyTypeCollection registers the
    /// implementing types, and MessageConverter serializes them as the message Body.
    /// </summary>
    public interface IMessageBody
    {
    }
}
