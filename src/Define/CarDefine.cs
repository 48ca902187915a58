/*
 * Holds numbered forum digest codes in a nested enum, with values from 1 to 14.
 */
namespace TorneFen.CarUtils.Define
{
    public class CarDefine
    {
        public enum ForumDigest
        {
            提车作业 = 1,
            用车养护 = 2,
            装饰改装 = 3,
            聚会报道 = 4,
            自驾游记 = 5,
            试乘试驾 = 6,
            热点话题 = 7,
            精彩图片 = 8,
            /// <summary>
            /// Value 9 is skipped, so casting 9 to ForumDigest yields an undefined member.
            /// </summary>
            新车谍照 = 10, 
            靓车 = 11,
            交通事故 = 12, 
            路书 = 13,              
            绝色美女 = 14
        }
        
    }
    public class AskDefine
    {

    }
}
