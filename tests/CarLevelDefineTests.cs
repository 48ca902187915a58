/*
 * Checks CarLevelDefine's static lookups between level ids, names, spellings and class ids in both
 * directions, and the empty string or zero each lookup gives for an id, name or class id it does
 * not know.
 */
using TorneFen.CarUtils.Define;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    public class CarLevelDefineTests
    {
        [Fact]
        public void MapsIdsNamesSpellingsAndCategories()
        {
            Assert.Equal("紧凑型", CarLevelDefine.GetLevelNameById(3));
            Assert.Equal("小型SUV", CarLevelDefine.GetSelectCarLevelNameById(13));
            Assert.Equal("gainianche", CarLevelDefine.GetLevelSpellById(13));
            Assert.Equal("haohuaxingche", CarLevelDefine.GetLevelSpellByName("豪华型车"));
            Assert.Equal(4, CarLevelDefine.GetLevelIdByName("中大型车"));
            // Name lookups ignore case, so "MPV" and "mpv" both give 7.
            Assert.Equal(7, CarLevelDefine.GetLevelIdByName("MPV"));
            Assert.Equal(7, CarLevelDefine.GetLevelIdByName("mpv"));
            // Ids and class ids map both ways: id 7 gives class 425, and class 340 gives id 5.
            Assert.Equal(425, CarLevelDefine.GetLevelClassIdById(7));
            Assert.Equal(5, CarLevelDefine.GetLevalIdByClassId(340));
            Assert.Equal("SUV越野车", CarLevelDefine.GetLevelDiscName("SUV"));
            // GetLevelFullName returns a name that is already full unchanged ("SUV") and completes
            // a short one, so 豪华型 becomes 豪华型车.
            Assert.Equal("SUV", CarLevelDefine.GetLevelFullName("SUV"));
            Assert.Equal("豪华型车", CarLevelDefine.GetLevelFullName("豪华型"));
        }

        [Fact]
        public void UnknownIdsAndNamesGiveEmptyOrZero()
        {
            // Ids below and above the known range both give an empty string, not null.
            Assert.Equal("", CarLevelDefine.GetLevelNameById(0));
            Assert.Equal("", CarLevelDefine.GetLevelNameById(99));
            Assert.Equal("", CarLevelDefine.GetSelectCarLevelNameById(18));
            Assert.Equal("", CarLevelDefine.GetLevelSpellByName("飞机"));
            // A blank name gives 0 rather than throwing.
            Assert.Equal(0, CarLevelDefine.GetLevelIdByName(" "));
            Assert.Equal(0, CarLevelDefine.GetLevelClassIdById(19));
            Assert.Equal(0, CarLevelDefine.GetLevalIdByClassId(1));
        }
    }
}
