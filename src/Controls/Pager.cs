/*
 * Renders a page-number bar as a Literal control. OnLoad reads the current page from the request
 * query string and builds a link prefix from the request path and its other query parameters.
 * Render then writes the bar, but only when RecordCount and PageSize give more than one page. The
 * bar has a previous arrow, then either every page number or a seven-number window with ellipses
 * and the first or last page, then a next arrow. Each link is either the stored prefix plus the
 * page parameter or, when UrlRewritePattern is set, that pattern formatted with the page number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.Design;
using System.Drawing.Design;
using System.Web;
using System.Collections.Specialized;

namespace TorneFen.CarUtils.Controls
{
    [ToolboxData("<{0}:Pager runat=\"server\"></{0}:Pager>")]
    [DefaultProperty("")]
    public class Pager : Literal
    {
        /// <summary>
        /// 默认显示数量
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        /// <summary>
        /// 默认页数为1页
        /// </summary>
        public int PageIndex
        {
            // Set only by OnLoad, so it stays 1 until load; it is not capped at PageCount, so a
            // larger query value disables the next arrow and highlights no number.
            get { return pageIndex; }
            private set { pageIndex = value; }
        }

        public int RecordCount { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        private int PageCount
        {
            // Rounds up and treats zero records as one page, so Render writes nothing; for example
            // 45 records at a PageSize of 20 give Math.Ceiling(2.25) = 3 pages.
            get { return RecordCount == 0 ? 1 : (int)Math.Ceiling((double)RecordCount / PageSize); }
        }

        public string PageName
        {
            get { return pageName; }
            set
            {
                // A null or empty value is ignored, so the parameter name keeps its last value,
                // initially "page".
                if (!string.IsNullOrEmpty(value))
                {
                    pageName = value;
                }
            }
        }

        /// <summary>
        /// Only decides whether every page number is listed; above this count the windows below
        /// always show seven numbers regardless of its value.
        /// </summary>
        public int GroupPageSize
        {
            get { return groupPageSize; }
            set { groupPageSize = value; }
        }

        /// <summary>
        /// Composite format string whose {0} receives the page number; when set it replaces the
        /// query-string links entirely.
        /// </summary>
        public string UrlRewritePattern { get; set; }

        public string ShowStyle { get; set; }

        private int pageSize = 20;

        private int pageIndex = 1;
        private string pageName = "page";
        private int groupPageSize = 10;
        /// <summary>
        /// Link prefix built in OnLoad, always ending in "?" or "&amp;" so GetHrefString can append
        /// name=value directly.
        /// </summary>
        protected string queryString = string.Empty;

        protected override void OnLoad(EventArgs e)
        {
            int currentPage = 0;
            // A missing or non-numeric value leaves currentPage at 0, and the check below turns it
            // and any negative number into page 1.
            int.TryParse(HttpContext.Current.Request.QueryString[PageName], out currentPage);
            if (currentPage <= 0)
                currentPage = 1;
            PageIndex = currentPage;
            // Built here because GetHrefString reads it while Render writes every link.
            queryString = GetRequestUrl();
            base.OnLoad(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // With one page the control writes nothing at all, including the Literal's own Text,
            // which otherwise follows the bar.
            if (PageCount <= 1) return;
            GeneratePageNumber(writer);
            base.Render(writer);
        }

        private void GeneratePageNumber(HtmlTextWriter writer)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<div>");
            if (PageIndex <= 1)
            {
                sb.Append("<span class=\"preview_off\">&lt;</span>");
            }
            else
            {
                sb.AppendFormat("<a href=\"{0}\">&lt;</a>", GetHrefString(PageIndex - 1));
            }
            // Small totals list every page; larger ones pick one of three windows in this order,
            // so a page near the end wins even if it is also within the first six.
            if (PageCount <= GroupPageSize)
            {
                for (int i = 1; i <= PageCount; i++)
                {
                    RenderPageString(sb, i);
                }
            }
            else
            {
                // Near the end: first page, ellipsis, then the last seven, e.g. 30 pages at page
                // 27 show 1 ... 24 to 30.
                if (PageCount - PageIndex < 6)
                {
                    RenderPageString(sb, 1);
                    sb.Append("<span class=\"nolink\">...</span>");
                    for (int i = 1; i <= 7; i++)
                    {
                        RenderPageString(sb, PageCount - 7 + i);
                    }
                }
                else if (PageIndex <= 6)
                {
                    // Near the start: pages 1 to 7, ellipsis, last page, e.g. 30 pages at page 4
                    // show 1 to 7 ... 30.
                    for (int i = 1; i <= 7; i++)
                    {
                        RenderPageString(sb, i);
                    }
                    sb.Append("<span class=\"nolink\">...</span>");
                    RenderPageString(sb, PageCount);
                }
                else
                {
                    RenderPageString(sb, 1);
                    sb.Append("<span class=\"nolink\">...</span>");
                    int begin;
                    //找到当前抓除的显示页与当前页对比，显示第几个
                    int mod = PageIndex % 5 == 0 ? 5 : PageIndex % 5;

                    // mod is the current page's position within blocks of five starting at 1, 6,
                    // 11 and so on; the window starts at that block's first page, or five pages
                    // earlier when the current page opens a block. Page 12 gives mod 2 and pages
                    // 11 to 17, page 15 gives mod 5 and 11 to 17, page 11 gives mod 1 and 6 to 12.
                    if (mod == 1)
                    {
                        begin = PageIndex - 5;
                    }
                    else
                    {
                        begin = PageIndex - mod + 1;
                    }
                    // This branch needs a current page above 6 and at least six pages after it, so
                    // begin is at least 6 and the window ends before the last page.
                    for (int i = begin; i < begin + 7; i++)
                    {
                        RenderPageString(sb, i);
                    }
                    sb.Append("<span class=\"nolink\">...</span>");
                    RenderPageString(sb, PageCount);
                }
            }
            if (PageIndex >= PageCount)
            {
                sb.Append("<span class=\"preview_off\">&gt;</span>");
            }
            else
                sb.AppendFormat("<a href=\"{0}\">&gt;</a>", GetHrefString(PageIndex >= PageCount ? PageCount : PageIndex + 1));

            sb.Append("</div>");
            //输出到网页
            writer.WriteLine(sb.ToString());
        }

        private void RenderPageString(StringBuilder sb, int pageIndex)
        {
            // The current page is an anchor without href, styled by class linknow but not
            // clickable.
            if (PageIndex == pageIndex)
            {
                sb.Append("<a class=\"linknow\">" + pageIndex + "</a>");
            }
            else
            {
                sb.AppendFormat("<a href=\"{0}\">{1}</a>", GetHrefString(pageIndex), pageIndex);
            }
        }

        private string GetHrefString(int pageIndex)
        {
            string result = string.Empty;
            // Without a pattern, "/list.aspx?brand=3&" and page 2 give
            // "/list.aspx?brand=3&page=2".
            if (string.IsNullOrEmpty(UrlRewritePattern))
            {
                result = string.Format("{0}{1}={2}", queryString, PageName, pageIndex);
            }
            else
                result = string.Format(UrlRewritePattern, pageIndex);
            return result;
        }

        private string GetRequestUrl()
        {
            string result = string.Empty;
            Uri uri = GetRawUri();
            string path = uri.AbsolutePath;
            string rawUrl = HttpContext.Current.Request.RawUrl;
            string queryStr = rawUrl.IndexOf("?") != -1 ? rawUrl.Substring(rawUrl.IndexOf("?")) : "";
            if (!string.IsNullOrEmpty(queryStr))
            {
                NameValueCollection col = HttpUtility.ParseQueryString(queryStr);
                // The old page parameter is dropped so the appended one is the only one; a page
                // key with an empty value is not removed and stays in the prefix.
                if (!string.IsNullOrEmpty(col[PageName]))
                    col.Remove(PageName);
                if (col.Count > 0)
                {
                    result = path + "?" + col.ToString() + "&";
                }
                else
                {
                    result = path + "?";
                }
            }
            else
            {
                result = path + "?";  
            }
            return result;
        }

        /// <summary>
        /// 对相对路径的QueryString带上域
        /// </summary>
        /// <returns></returns>
        private Uri GetRawUri()
        {
            string uriString = HttpContext.Current.Request.RawUrl;
            //这种相对路径形式传进来，我把它拼成绝对路径
            Uri uri = new Uri(GetUrl());
            // RawUrl is relative to the site, so resolving it against the scheme, host and port
            // from GetUrl yields an absolute Uri whose AbsolutePath GetRequestUrl reads.
            Uri result = new Uri(uri, uriString);
            return result;
        }

        /// <summary>
        /// 获取当前URL地址
        /// </summary>
        /// <returns></returns>
        private string GetUrl()
        {
            StringBuilder builder = new StringBuilder();
            HttpRequest currentRequest = HttpContext.Current.Request;

            //设置URL Schema
            if (currentRequest.IsSecureConnection)
            {
                builder.Append("https://");
            }
            else
            {
                builder.Append("http://");
            }
            builder.Append(currentRequest.Url.Host);

            if (currentRequest.Url.Port != 80)
            {
                builder.Append(":" + currentRequest.Url.Port);
            }

            return builder.ToString();
        }
    }
}
