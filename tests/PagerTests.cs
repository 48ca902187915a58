/*
 * Checks that the Pager control renders a window of page links around the current page and keeps
 * other query keys. It also checks that the control renders nothing when there is a single page. A
 * nested subclass fakes the request and drives the control outside any page lifecycle.
 */
using System.IO;
using System.Web;
using System.Web.UI;
using TorneFen.CarUtils.Controls;
using Xunit;

namespace TorneFen.CarUtils.Tests
{
    public class PagerTests
    {
        private class LoadedPager : Pager
        {
            public string RenderFor(string url, string query)
            {
                // A fresh HttpContext makes the control see this URL and query. OnLoad is called
                // by hand because no page runs it, and it comes before rendering into a string.
                HttpContext.Current = new HttpContext(new HttpRequest("", url, query), new HttpResponse(TextWriter.Null));
                OnLoad(System.EventArgs.Empty);
                var text = new StringWriter();
                RenderControl(new HtmlTextWriter(text));
                return text.ToString();
            }
        }

        [Fact]
        public void RendersTheWindowAroundTheCurrentPageAndKeepsOtherKeys()
        {
            // 295 records at 10 per page give 30 pages, with page 13 current. The links put page
            // after city.
            var html = new LoadedPager { RecordCount = 295, PageSize = 10 }.RenderFor("http://localhost/list.aspx", "page=13&city=bj");

            Assert.Contains("<a class=\"linknow\">13</a>", html);
            Assert.Contains("<a href=\"/list.aspx?city=bj&page=12\">&lt;</a>", html);
            Assert.Contains("<a href=\"/list.aspx?city=bj&page=17\">17</a>", html);
            Assert.DoesNotContain(">10<", html);
            Assert.DoesNotContain("page=13&", html);
        }

        [Fact]
        public void RendersNothingForOnePageAndUsesTheRewritePattern()
        {
            Assert.Equal("", new LoadedPager { RecordCount = 10, PageSize = 10 }.RenderFor("http://localhost/list.aspx", "page=1"));

            var html = new LoadedPager { RecordCount = 45, PageSize = 20, UrlRewritePattern = "/list/p{0}.html" }.RenderFor("http://localhost/list.aspx", "page=2");
            Assert.Contains("<a href=\"/list/p1.html\">1</a><a class=\"linknow\">2</a><a href=\"/list/p3.html\">3</a>", html);
        }
    }
}
