using System;
using System.Collections.Generic;

namespace TorneFen.CarUtils
{
    public static class EnumHelper
    {
        /// <summary>
        ///  将字符串转换为相应的 Enum 成员，该成员的名称或基础值等于具有提供的名称或基础值的字符串。
        ///  属性对大小写不敏感。 
        ///  该成员的基础类型必须是 11 个预定义类型之一：SByte、Byte、Int16、UInt16、Int32、UInt32、Int64、UInt64、Single、Double 或 Boolean。
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool TryParse<TEnum>(string value, out TEnum result) where TEnum : struct
        {
            return TryParse(value, true, out result);
        }

        /// <summary>
        /// 将字符串转换为相应的 Enum 成员，该成员的名称或基础值等于具有提供的名称或基础值的字符串。
        /// 该成员的基础类型必须是 11 个预定义类型之一：SByte、Byte、Int16、UInt16、Int32、UInt32、Int64、UInt64、Single、Double 或 Boolean。
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <param name="ignoreCase">如果为 true，则忽略 value 中的大小写；否则，大小写敏感。</param>
        /// <returns></returns>
        public static bool TryParse<TEnum>(string value, bool ignoreCase, out TEnum result) where TEnum : struct
        {
            return TryParse(value, out result, ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        }

        /// <summary>
        /// 将字符串转换为相应的 Enum 成员，该成员的名称或基础值等于具有提供的名称或基础值的字符串。
        /// 该成员的基础类型必须是 11 个预定义类型之一：SByte、Byte、Int16、UInt16、Int32、UInt32、Int64、UInt64、Single、Double 或 Boolean。
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <param name="stringComparer">比较name值，进行string对比时使用的比较类型，不会与value比较</param>
        /// <returns></returns>
        private static bool TryParse<TEnum>(string value, out TEnum result, IEqualityComparer<string> stringComparer) where TEnum : struct
        {
            // Name matching uses the supplied comparer; the numeric fallback below ignores it.
            Type enumType = typeof(TEnum);

            if (!enumType.IsEnum)
            {
                throw new ArgumentException(string.Format("{0}不是枚举类型", enumType));
            }

            // On every false return the out value stays at default(TEnum), usually the member with
            // value 0.
            result = default(TEnum);
            
            // Names are checked before numbers, so a value such as "Red" resolves by name and
            // never reaches int parsing.
            foreach (string name in Enum.GetNames(enumType))
            {
                //compate name
                if (stringComparer.Equals(name, value))
                {
                    result = (TEnum)Enum.Parse(enumType, name);
                    return true;
                }
            }

            //exits defineValue
            int defineValue;
            // Only values that fit in an int are accepted as numbers; a member whose underlying
            // value exceeds int range can only be matched by name.
            if (!int.TryParse(value, out defineValue))
            {
                return false;
            }

            // Rejects undefined numbers, so "99" fails even though Enum.Parse alone would accept
            // it; combined flag values like "3" fail unless 3 is itself a member.
            if (Enum.GetName(enumType, defineValue) != null)
            {
                result = (TEnum)Enum.Parse(enumType, value);
                return true;
            }

            return false;
        }
    }
}
