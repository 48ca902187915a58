/*
 * Checks Unicode escaping of strings and reading a template file in a given encoding.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    public class StringAndFileHelperTests
    {
        [Fact]
        public void EscapesEachCharacterAsUnicode()
        {
            Assert.Equal("\\u4E2D\\u0041", StringHelper.GetUnicodeByString("中A"));
            Assert.Equal("", StringHelper.GetUnicodeByString(null));
        }

        [Fact]
        public void ReadsATemplateInItsEncoding()
        {
            var gb2312 = Encoding.GetEncoding("GB2312");
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<p>车型 {0}</p>", gb2312);

            Assert.Equal("<p>车型 {0}</p>", FileHelper.GetTemplateFile(path, gb2312));

            // Deleting the file first makes the second read fail with a plain Exception whose
            // message names the path.
            File.Delete(path);
            var error = Assert.Throws<Exception>(() => FileHelper.GetTemplateFile(path, gb2312));
            Assert.Contains(path, error.Message);
        }
    }
}
