/*
 * Runs pages from the tests' web folder on the shared host and checks what the request-bound
 * helpers produced, either in the rendered markup or in the text a page writes into its pre
 * element with id output. Each test makes its own Browser, so its cookies and session stay apart
 * from the other tests. SessionApplicationAndCacheValues uses two browsers to tell session values
 * from application and cache values. Each Post follows a Get of the same page so the form's hidden
 * fields go back with it.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using WELDAZO.Controller;
using Xunit;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Jobs 14, 15, 16, 18 and 24's CtrlSqlScriptReader: the request-bound helpers, run in pages
    /// of tests/web served by the example's host.
    /// </summary>
    [Collection("Host")]
    public class RequestHelperTests
    {
        /// <summary>
        /// Takes the first output block, across lines and non-greedy, and HTML-decodes it; a page
        /// with no such block gives an empty string.
        /// </summary>
        private static string Output(string page)
        {
            return HttpUtility.HtmlDecode(Regex.Match(page, "<pre id=\"output\">(.*?)</pre>", RegexOptions.Singleline).Groups[1].Value);
        }

        [Fact]
        public void WebControlValuesGoInAndComeBack()
        {
            Browser b = new Browser();
            string page = b.Get("webcontrol.aspx");
            Assert.Contains("<input type=\"text\" value=\"hello\" name=\"text\"", page);
            Assert.Contains("<input id=\"flag\" type=\"checkbox\" name=\"flag\" checked=\"checked\" />", page);
            Assert.Contains("<option selected=\"selected\" value=\"Z\">Z*</option>", page);
            Assert.Contains("value=\"113/5/7\" name=\"date\"", page);
            // The script text must not reach the page as markup; it appears encoded twice, as
            // &amp;lt;.
            Assert.DoesNotContain("<script>alert(1)", page);
            Assert.Contains("&amp;lt;script&amp;gt;alert(1)", page);
            Assert.Contains("<input type=\"text\" name=\"inner\" id=\"inner\" /><span id=\"innerLabel\"></span>", page);
            Assert.Equal("html=<span id=\"note\" class=\"note\">Note</span>", Output(page));

            // The post ticks the checkbox and sends a number with a thousands separator, one grid
            // row's remove box and one choice. The output must show the amount parsed as 1234.567,
            // the grid rows without the removed one, and the date shown as 113/5/7 read back as
            // 2024/05/07.
            page = b.Post("webcontrol.aspx", new Dictionary<string, string>
            {
                { "flag", "on" }, { "amount", "1,234.567" }, { "grid$ctl03$remove", "on" }, { "pick$1", "y" }, { "read", "Read" }
            });
            Assert.Equal("text=hello|flag=true|kind=Z|date=2024/05/07|amount=1234.567|hidden=h1|rows=Ann,Cy|pick=y", Output(page));
            // A date of year and month only comes back as the last day of that month, so 98/7
            // reads as 2009/07/31.
            page = b.Post("webcontrol.aspx", new Dictionary<string, string> { { "date", "98/7" }, { "read", "Read" } });
            Assert.Contains("|date=2009/07/31|", Output(page));
        }

        [Fact]
        public void ListItemsKeepALostSourceValue()
        {
            string page = new Browser().Get("webcontrol.aspx");
            // The lost list's options must be the kept value first, then an empty one, then the
            // source's own items, with the kept value selected and its label followed by the
            // page's message.
            string lost = Regex.Match(page, "<select name=\"lost\" id=\"lost\">(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
            Assert.Equal(new[] { "A07", "", "A01", "A02" }, Browser.Captures(lost, "value=\"([^\"]*)\""));
            Assert.Contains("<option selected=\"selected\" value=\"A07\">A07:::選項已遺失，原始值已為您保留！</option>", lost);
        }

        [Fact]
        public void EncryptedParametersAreReadBackByGetX()
        {
            Browser b = new Browser();
            // The link page writes a URL with the plain id and an encrypted __CODE value, and the
            // secret must not appear in it. Following the link must read back every value,
            // including spaces, =, & and +, while a missing key reads as empty.
            string link = Output(b.Get("page.aspx?do=link"));
            Assert.StartsWith("page.aspx?id=7&__CODE=", link);
            Assert.DoesNotContain("secret", link);
            Assert.Equal("id=7|secret=s3 cr=t&x+y|missing=|mode=Nothing|page=page.aspx", Output(b.Get(link)));
        }

        [Fact]
        public void GoRedirectsWithTheModeAndMessagesReachMsgBox()
        {
            Browser b = new Browser();
            // Redirects are not followed so the 302 and its Location header can be checked; the
            // query order is not fixed, so either order of id and mode is allowed.
            b.Get("page.aspx?do=go", false);
            Assert.Equal(HttpStatusCode.Found, b.LastResponse.StatusCode);
            string location = b.LastResponse.Headers["Location"];
            Assert.Matches("page\\.aspx\\?(id=7&mode=edit|mode=edit&id=7)$", location);
            Assert.Equal("id=7|secret=|missing=|mode=Edit|page=page.aspx", Output(b.Get(location)));

            // The redirect to the message box carries a SessID. The box shows the text escaped, a
            // Home link and a three-second refresh, and a fresh browser with no cookies sees no
            // message at the same address.
            b.Get("page.aspx?do=msg", false);
            location = b.LastResponse.Headers["Location"];
            Assert.StartsWith("http://127.0.0.1:8080/msgbox.aspx?SessID=", location);
            string box = b.Get(location);
            Assert.Contains("Saved &lt;ok&gt;", box);
            Assert.Contains("<a id=\"link\" href=\"Default.aspx\">Home</a>", box);
            Assert.Contains("<meta http-equiv=\"refresh\" content=\"3;url=Default.aspx\"/>", box);
            Assert.DoesNotContain("Saved", new Browser().Get(location));

            // A hand-made HttpContext outside any request checks that the root path comes from the
            // request URL's scheme and host; it is reset to null so later code does not see it.
            HttpContext.Current = new HttpContext(new HttpRequest("page.aspx", "https://site.example/page.aspx", string.Empty), new HttpResponse(TextWriter.Null));
            Assert.Equal("https://site.example/", CtrlPage.GetHttpRootPath());
            HttpContext.Current = null;
        }

        [Fact]
        public void ExcelDownloadsAndMenuParameters()
        {
            Browser b = new Browser();
            string body = b.Get("page.aspx?do=excel");
            // Only the media type before any charset is compared, and the body must be the table
            // markup alone.
            Assert.Equal("application/ms-excel", b.LastResponse.ContentType.Split(';')[0]);
            Assert.Equal("attachment; filename=report.xls", b.LastResponse.Headers["Content-Disposition"]);
            Assert.Equal("<table><tr><td>1</td></tr></table>", body);

            // A known menu id gives its parameter string, and an unknown one gives an empty value.
            Assert.Equal("menu=mode:list;type:A", Output(b.Get("page.aspx?do=menu&MenuID=M01")));
            Assert.Equal("menu=", Output(b.Get("page.aspx?do=menu&MenuID=none")));
        }

        [Fact]
        public void SearchFieldsAreRememberedAndPutBack()
        {
            Browser b = new Browser();
            b.Get("search.aspx");
            // Remembered values come back on the next Get decoded. Binding puts them into the
            // controls HTML-encoded, and clearing empties them for later requests too.
            b.Post("search.aspx", new Dictionary<string, string> { { "q", "blue & red" }, { "kind", "b" }, { "remember", "Remember" } });
            Assert.Equal("q=blue & red|kind=b|hasKind=True|count=2", Output(b.Get("search.aspx")));

            string page = b.Get("search.aspx?do=bind");
            Assert.Contains("<input type=\"text\" value=\"blue &amp; red\" name=\"q\"", page);
            Assert.Contains("<option selected=\"selected\" value=\"b\">b</option>", page);

            Assert.Equal("q=|kind=|hasKind=False|count=0", Output(b.Get("search.aspx?do=clear")));
            Assert.Equal("q=|kind=|hasKind=False|count=0", Output(b.Get("search.aspx")));
        }

        [Fact]
        public void SearchCacheHoldsUntilItEnds()
        {
            Browser b = new Browser();
            b.Get("search.aspx");
            b.Post("search.aspx", new Dictionary<string, string> { { "q", "abc" }, { "kind", "c" }, { "remember", "Remember" } });
            // Between begin and end the remembered values survive a clear, and end drops them.
            Assert.Equal("q=abc|kind=c|hasKind=True|count=2", Output(b.Get("search.aspx?do=begin")));
            b.Get("search.aspx?do=clear");
            Assert.Equal("q=abc|kind=c|hasKind=True|count=2", Output(b.Get("search.aspx")));
            Assert.Equal("q=|kind=|hasKind=False|count=0", Output(b.Get("search.aspx?do=end")));
        }

        [Fact]
        public void SessionApplicationAndCacheValues()
        {
            Browser first = new Browser();
            Browser second = new Browser();
            // The first browser sets the values. On its next request the session values remain but
            // the timeout shows as -, and the second browser sees only the application, cache and
            // script values.
            Assert.Equal("s=in-session|t=42|timeout=5|a=shared|c=cached|script=SELECT COUNT(*) FROM Products|missing=", Output(first.Get("state.aspx?do=set")));
            Assert.Equal("s=in-session|t=42|timeout=-|a=shared|c=cached|script=SELECT COUNT(*) FROM Products|missing=", Output(first.Get("state.aspx")));
            Assert.Equal("s=|t=|timeout=-|a=shared|c=cached|script=SELECT COUNT(*) FROM Products|missing=", Output(second.Get("state.aspx")));

            // After remove, only one session value is left and clear removes it too; the script
            // value is unaffected by both.
            Assert.Equal("s=|t=42|timeout=-|a=|c=|script=SELECT COUNT(*) FROM Products|missing=", Output(first.Get("state.aspx?do=remove")));
            Assert.Equal("s=|t=|timeout=-|a=|c=|script=SELECT COUNT(*) FROM Products|missing=", Output(first.Get("state.aspx?do=clear")));
        }
    }
}
