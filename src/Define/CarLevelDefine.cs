/*
 * Maps car level identifiers between numeric ids, enum names, spellings, numeric class ids and
 * display-name variants. The three enums are numbered from 1 in declaration order.
 * GetLevelSpellByName relies on SerialLevelEnum and SerialLevelSpellEnum lining up position by
 * position: a name resolves to its SerialLevelEnum value, and that same number selects the
 * spelling. For anything unmapped, the id getters return an empty string and the class-id switches
 * return 0. The name helpers return their input unchanged when no alias applies.
 */
using System;
using System.Web;
using TorneFen.CarUtils;

namespace TorneFen.CarUtils.Define
{
    public class CarLevelDefine
    {
        /// <summary>
        /// Shares values 1 to 12 with SerialLevelEnum but diverges from 13, so its ids must not be
        /// passed to methods that switch on SerialLevelEnum; e.g. 13 is 小型SUV here but 概念车 there.
        /// </summary>
        public enum SelectCarLevelEnum { 微型车 = 1,小型车,紧凑型,中大型,中型车 ,豪华车 ,MPV , SUV, 跑车, 其它,面包车, 皮卡,小型SUV ,紧凑型SUV ,中型SUV ,中大型SUV ,全尺寸SUV}

        /// <summary>
        /// Values follow declaration order, so 中大型 is 4 and 中型车 is 5; reordering members would
        /// change the numbers the switches below and the spelling lookup rely on.
        /// </summary>
        public enum SerialLevelEnum { 微型车 = 1, 小型车, 紧凑型, 中大型, 中型车, 豪华车, MPV, SUV, 跑车, 其它, 面包车, 皮卡, 概念车, 轻客, 客车, 卡车, 轻卡, 重卡}

        /// <summary>
        /// Each member must keep the same position as its counterpart in SerialLevelEnum, since
        /// spellings are selected by that enum's number.
        /// </summary>
        public enum SerialLevelSpellEnum { weixingche = 1, xiaoxingche, jincouxingche, zhongdaxingche, zhongxingche, haohuaxingche, mpv, suv, paoche, qita, mianbaoche, pika, gainianche, qingke, keche, weika, qingka, zhongka }

        /// <summary>
        /// 获取选车车型名称
        /// </summary>
        /// <param name="levelId"></param>
        /// <returns></returns>
        public static string GetSelectCarLevelNameById(int levelId)
        {
            string result = string.Empty;
            if (levelId <= 0) return result;
            // Ids at or below 0 or outside the enum return empty before parsing; otherwise the
            // member name is returned, such as 微型车 for 1, or empty when EnumHelper.TryParse fails.
            if (!Enum.IsDefined(typeof(SelectCarLevelEnum), levelId)) return result;
            SelectCarLevelEnum levelName;
            result = EnumHelper.TryParse<SelectCarLevelEnum>(levelId.ToString(), out levelName) ? levelName.ToString() : result;
            return result;
        }
        /// <summary>
        /// 获取车型首字母缩写
        /// </summary>
        /// <param name="levelId"></param>
        /// <returns></returns>
        public static string GetLevelSpellById(int levelId)
        {
            string result = string.Empty;
            if (levelId <= 0) return result;
            // For example id 3 returns "jincouxingche"; 0, negatives and ids above 18 return
            // empty.
            if (!Enum.IsDefined(typeof(SerialLevelSpellEnum), levelId)) return result;
            SerialLevelSpellEnum levelName;
            result = EnumHelper.TryParse<SerialLevelSpellEnum>(levelId.ToString(), out levelName) ? levelName.ToString() : result;
            return result;
        }

        public static string GetLevelSpellByName(string levelName)
        {
            // An unknown name gives id 0, which becomes an empty string; e.g. "紧凑型车" is aliased to
            // 紧凑型, id 3, spelling jincouxingche.
            int levelId = GetLevelIdByName(levelName);
            return GetLevelSpellById(levelId);
        }

        /// <summary>
        /// 根据车型Id获取分类ID
        /// </summary>
        /// <param name="levelId"></param>
        /// <returns></returns>
        public static int GetLevelClassIdById(int levelId)
        {
            int classId = 0;
            // Unmapped ids, including 0, leave classId at 0; e.g. SUV (8) gives 424.
            switch (levelId)
            {
                case (int)SerialLevelEnum.微型车:
                    classId = 321;
                    break;
                case (int)SerialLevelEnum.小型车:
                    classId = 338;
                    break;
                case (int)SerialLevelEnum.紧凑型:
                    classId = 339;
                    break;
                case (int)SerialLevelEnum.中型车:
                    classId = 340;
                    break;
                case (int)SerialLevelEnum.中大型:
                    classId = 341;
                    break;
                case (int)SerialLevelEnum.豪华车:
                    classId = 342;
                    break;
                case (int)SerialLevelEnum.MPV:
                    classId = 425;
                    break;
                case (int)SerialLevelEnum.SUV:
                    classId = 424;
                    break;
                case (int)SerialLevelEnum.跑车:
                    classId = 426;
                    break;
                case (int)SerialLevelEnum.其它:
                    classId = 428;
                    break;
                case (int)SerialLevelEnum.面包车:
                    classId = 482;
                    break;
                case (int)SerialLevelEnum.皮卡:
                    classId = 483;
                    break;
                case (int)SerialLevelEnum.概念车:
                    classId = 481;
                    break;
                case (int)SerialLevelEnum.轻客:
                    classId = 486;
                    break;
                case (int)SerialLevelEnum.客车:
                    classId = 487;
                    break;
                case (int)SerialLevelEnum.卡车:
                    classId = 488;
                    break;
                case (int)SerialLevelEnum.轻卡:
                    classId = 489;
                    break;
                case (int)SerialLevelEnum.重卡:
                    classId = 490;
                    break;
            }
            return classId;
        }

        /// <summary>
        /// 根据分类ID获取车型Id
        /// </summary>
        /// <param name="classId"></param>
        /// <returns></returns>
        public static int GetLevalIdByClassId(int classId)
        {
            int level = 0;
            // Inverse of GetLevelClassIdById: each class id listed there maps back to its level,
            // e.g. 424 gives 8, and any other class id gives 0.
            switch (classId)
            {
                case 321:
                    level = (int)SerialLevelEnum.微型车;
                    break;
                case 338:
                    level = (int)SerialLevelEnum.小型车;
                    break;
                case 339:
                    level = (int)SerialLevelEnum.紧凑型;
                    break;
                case 340:
                    level = (int)SerialLevelEnum.中型车;
                    break;
                case 341:
                    level = (int)SerialLevelEnum.中大型;
                    break;
                case 342:
                    level = (int)SerialLevelEnum.豪华车;
                    break;
                case 425:
                    level = (int)SerialLevelEnum.MPV;
                    break;
                case 424:
                    level = (int)SerialLevelEnum.SUV;
                    break;
                case 426:
                    level = (int)SerialLevelEnum.跑车;
                    break;
                case 428:
                    level = (int)SerialLevelEnum.其它;
                    break;
                case 482:
                    level = (int)SerialLevelEnum.面包车;
                    break;
                case 483:
                    level = (int)SerialLevelEnum.皮卡;
                    break;
                case 481:
                    level = (int)SerialLevelEnum.概念车;
                    break;
                case 486:
                    level = (int)SerialLevelEnum.轻客;
                    break;
                case 487:
                    level = (int)SerialLevelEnum.客车;
                    break;
                case 488:
                    level = (int)SerialLevelEnum.卡车;
                    break;
                case 489:
                    level = (int)SerialLevelEnum.轻卡;
                    break;
                case 490:
                    level = (int)SerialLevelEnum.重卡;
                    break;
            }
            return level;
        }

        public static int GetLevelIdByName(string levelName)
        {
            // levelName must not be null, since Trim is called on it; blank or whitespace-only
            // names give 0, but the switch and parse below use the untrimmed text.
            if (levelName.Trim().Length == 0) return 0;
            // Older names with an extra 车 are rewritten to the enum member name before parsing.
            switch (levelName)
            {
                //兼容旧的命名方式
                //多一个“车”字
                case "紧凑型车":
                    levelName = "紧凑型";
                    break;
                case "中大型车":
                    levelName = "中大型";
                    break;
                case "豪华型车":
                    levelName = "豪华车";
                    break;
            }
            SerialLevelEnum level;
            // Only SerialLevelEnum is parsed here, so the result is one of its values or 0 when
            // parsing fails.
            return EnumHelper.TryParse<SerialLevelEnum>(levelName, out level) ? (int)level : 0;
        }

        /// <summary>
        /// 获取车型名称
        /// </summary>
        /// <param name="levelId"></param>
        /// <returns></returns>
        public static string GetLevelNameById(int levelId)
        {
            string result = string.Empty;
            if (levelId <= 0) return result;
            // Returns the SerialLevelEnum member name, e.g. 5 gives 中型车; ids outside the enum
            // return empty.
            if (!Enum.IsDefined(typeof(SerialLevelEnum), levelId)) return result;
            SerialLevelEnum levelName;
            result = EnumHelper.TryParse<SerialLevelEnum>(levelId.ToString(), out levelName) ? levelName.ToString() : result;
            return result;
        }

        /// <summary>
        /// 获取讨论区版块名称
        /// </summary>
        /// <param name="levelName"></param>
        /// <returns></returns>
        public static string GetLevelDiscName(string levelName)
        {
            // Only these four names gain a longer label; every other value, including null, is
            // returned unchanged.
            switch (levelName)
            {
                case "紧凑型": levelName = "紧凑型车"; break;
                case "中大型": levelName = "中大型车"; break;
                case "MPV": levelName = "MPV多用途车"; break;
                case "SUV": levelName = "SUV越野车"; break;
            }
            return levelName;
        }

        /// <summary>
        /// 获取全称名称
        /// </summary>
        /// <param name="levelName"></param>
        /// <returns></returns>
        public static string GetLevelFullName(string levelName)
        {
            // 豪华型 becomes 豪华型车, a form GetLevelIdByName aliases back to 豪华车, so that name resolves
            // to id 6; unmatched values are returned as given.
            switch (levelName)
            {
                case "紧凑型": levelName = "紧凑型车"; break;
                case "中大型": levelName = "中大型车"; break;
                case "豪华型": levelName = "豪华型车"; break;
            }
            return levelName;
        }
    }
}
