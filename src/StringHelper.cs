using System.Collections.Generic;
using System.Text;
using System.Web;

namespace TorneFen.CarUtils
{
    public class StringHelper
    {
        /// <summary>
        /// 将字符串转换为Unicode编码
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string GetUnicodeByString(string source)
        {
            string returnVal = string.Empty;

            // Null or empty input returns an empty string.
            if (!string.IsNullOrEmpty(source))
            {
                StringBuilder strResult = new StringBuilder();
                char[] tmp = source.ToCharArray();
                for (int i = 0; i < tmp.Length; i++)
                {
                    byte[] array = Encoding.Unicode.GetBytes(tmp[i].ToString());
                    strResult.Append("\\u" + array[1].ToString("X2") + array[0].ToString("X2"));
                }
                returnVal = strResult.ToString();
            }
            return returnVal;
        }
    }
}
