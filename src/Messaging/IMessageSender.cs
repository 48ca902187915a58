/*
 * Sends a text message and reports success as a boolean.
 */
namespace TorneFen.CarUtils.Messaging
{
    public interface IMessageSender
    {
        bool Send(string message);
    }
}
