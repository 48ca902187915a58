/*
 * Checks EnumHelper.TryParse on a CarDefine enum with non-Latin member names and on two private
 * enums, one backed by byte. It parses by name or by defined number, ignores case by default,
 * fails on undefined values and throws for a type that is not an enum.
 */
using System;
using TorneFen.CarUtils.Define;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    public class EnumHelperTests
    {
        private enum Color { Red = 1, Green = 2 }
        private enum Size : byte { Small = 1, Large = 2 }

        [Fact]
        public void ParsesByNameOrNumberKeepingOrIgnoringCase()
        {
            CarDefine.ForumDigest digest;
            Assert.True(EnumHelper.TryParse("路书", out digest));
            Assert.Equal(CarDefine.ForumDigest.路书, digest);

            Color color;
            Assert.True(EnumHelper.TryParse("2", out color));
            Assert.Equal(Color.Green, color);
            Assert.True(EnumHelper.TryParse("red", out color));
            Assert.Equal(Color.Red, color);
            // With the bool argument false, case matters, so "red" no longer matches Red.
            Assert.False(EnumHelper.TryParse("red", false, out color));

            Size size;
            Assert.True(EnumHelper.TryParse("2", out size));
            Assert.Equal(Size.Large, size);
        }

        [Fact]
        public void UndefinedNumbersFailAndNonEnumsThrow()
        {
            CarDefine.ForumDigest digest;
            Assert.False(EnumHelper.TryParse("9", out digest));
            Assert.False(EnumHelper.TryParse("x", out digest));
            // A failed parse leaves the out value at the enum's default.
            Assert.Equal(default(CarDefine.ForumDigest), digest);
            Size size;
            // 258 does not fit in a byte, so the parse fails; wrapping to 2 would have given
            // Large.
            Assert.False(EnumHelper.TryParse("258", out size));

            int number;
            Assert.Throws<ArgumentException>(() => EnumHelper.TryParse("1", out number));
        }
    }
}
