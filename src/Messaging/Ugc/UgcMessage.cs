/*
 * Holds one message's header values and typed body, as MessageConverter writes and reads them.
 */
namespace TorneFen.CarUtils.Messaging.Ugc
{
    public class UgcMessage
    {
        public int AppId { get; set; }
        public string EntityType { get; set; }
        public string OperateType { get; set; }
        public IMessageBody Body { get; set; }
    }
}
