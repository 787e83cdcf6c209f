/*
 * Drives pages of the example host through a Browser and checks the returned HTML, redirects and
 * served resources, so each control is exercised the way a browser would use it. Each test builds
 * its own Browser and usually does a Get before posting form fields by their control names. Values
 * such as a resource URL are read out of the markup with regular expressions, and Field turns them
 * into text that can be requested again. The class sits in the Host collection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using WELDAZO.ServerControl;
using Xunit;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Jobs 1 to 8: the controls in pages served by the example's host.
    /// </summary>
    [Collection("Host")]
    public class ControlTests
    {
        /// <summary>
        /// Returns the first capture group of the first match, HTML-decoded so an attribute value
        /// with &amp;amp; becomes a usable URL; when nothing matches, Groups[1].Value is empty, so
        /// the result is an empty string rather than null.
        /// </summary>
        private static string Field(string page, string pattern)
        {
            return HttpUtility.HtmlDecode(Regex.Match(page, pattern).Groups[1].Value);
        }

        [Fact]
        public void ToolBarSearchRaisesToolBarClickAndDeleteAsksFirst()
        {
            Browser b = new Browser();
            string page = b.Get("Default.aspx");
            // Only the delete button is checked for a confirm call in its onclick; the other
            // buttons below are checked just for their names under the toolbar$ prefix.
            Assert.Contains("name=\"toolbar$delete\" value=\"刪除\" onclick=\"return confirm(", page);
            foreach (string button in new[] { "add", "edit", "save", "cancel", "print", "search" })
            {
                Assert.Contains("name=\"toolbar$" + button + "\"", page);
            }

            // Posting the text box with the search button's name makes the page report the Search
            // action along with the typed text.
            page = b.Post("Default.aspx", new Dictionary<string, string> { { "toolbar$txtSearch", "abc" }, { "toolbar$search", "搜尋" } });
            Assert.Contains("Action: Search, search: abc", page);
            // The same text box posted with the delete button yields Delete, and the special
            // characters come back HTML-encoded, so the page writes the search text encoded.
            page = b.Post("Default.aspx", new Dictionary<string, string> { { "toolbar$txtSearch", "a & b < c" }, { "toolbar$delete", "刪除" } });
            Assert.Contains("Action: Delete, search: a &amp; b &lt; c", page);

            // The designer writes UseCancelButton="false" into the markup, as it is not the default.
            ToolBarStyle designed = new ToolBarStyle();
            designed.UseCancelButton = false;
            Assert.True(TypeDescriptor.GetProperties(designed)["UseCancelButton"].ShouldSerializeValue(designed));
        }

        [Fact]
        public void ConfirmButtonAsksTwiceThenPostsBack()
        {
            Browser b = new Browser();
            string page = b.Get("controls.aspx");
            // The prompts are nested: the second confirm runs only when the first is accepted, and
            // a cancel at either returns false so no postback happens; the quotes appear as &#39;
            // inside the attribute.
            Assert.Contains("onclick=\"if(confirm(&#39;Sure?&#39;)){return confirm(&#39;Really sure?&#39;);}else{return false;}", page);
            // Posting the button's name directly skips the client script, so the server-side click
            // handling alone produces the confirmed text.
            page = b.Post("controls.aspx", new Dictionary<string, string> { { "confirm", "Remove" } });
            Assert.Contains(">confirmed<", page);
        }

        [Fact]
        public void PagerLinksKeepTheQueryAndCountTheTable()
        {
            Browser b = new Browser();
            // Asks for page 5 with an extra query value whose encoded ampersand (%26) must survive
            // into every pager link.
            string page = b.Get("Default.aspx?page=5&x=1%262");
            string pager = Regex.Match(page, "<table class=\"PagerStyle1\">.*?</table>", RegexOptions.Singleline).Value;
            // The captured pages are 1, 3, 4, 6, 7 and 10: two on either side of 5 plus the first
            // and last page, since 95 records at ten a page make 10 pages. The \1 backreference
            // requires each link's text to equal its page number, and the two dot cells checked
            // below fill the gaps.
            Assert.Equal(new[] { "1", "3", "4", "6", "7", "10" }, Browser.Captures(pager, "<a href=\"/Default.aspx\\?page=(\\d+)&amp;x=1%262\">\\1</a>"));
            Assert.Contains("<td class=\"current\">5</td>", pager);
            Assert.Contains("title=\"上一頁\">&laquo;</a>", pager);
            Assert.Contains("title=\"下一頁\">&raquo;</a>", pager);
            Assert.Equal(2, Regex.Matches(pager, "class=\"dot\"").Count);
            Assert.Contains("共 95 筆", pager);
            // Page 5 at ten rows per page shows rows 41 through 50.
            Assert.Contains("<td>41</td><td>Product 41</td>", page);
            Assert.Contains("<td>50</td><td>Product 50</td>", page);

            // After this Get with false, LastResponse holds the 302 itself, so the redirect is
            // left unfollowed; its Location must carry both the target page and the other query
            // value.
            b.Get("controls.aspx?go=3&y=2", false);
            Assert.Equal(HttpStatusCode.Found, b.LastResponse.StatusCode);
            Assert.Contains("page=3", b.LastResponse.Headers["Location"]);
            Assert.Contains("y=2", b.LastResponse.Headers["Location"]);
        }

        [Fact]
        public void ClientPagerWritesCountPagesAndSize()
        {
            string page = new Browser().Get("controls.aspx?page=2");
            // count, pages and size are written as table attributes: 42 records at 10 a page give
            // 5 pages, and page 2 covers rows 11-20.
            Assert.Matches("<table[^>]*count=\"42\"", page);
            Assert.Matches("<table[^>]*pages=\"5\"", page);
            Assert.Matches("<table[^>]*size=\"10\"", page);
            Assert.Contains("<span id=\"rows-range\">11-20</span>", page);
        }

        [Fact]
        public void DateBoxReadsEitherCalendarAndServesItsImage()
        {
            Browser b = new Browser();
            string page = b.Get("Default.aspx");
            // The picker image's URL is read from the first render so it can be fetched after the
            // posts.
            string image = Field(page, "class=\"datepicker-caller\" src=\"([^\"]+)\"");
            // 113/3/5 is a Minguo date; year 113 plus 1911 gives 2024, so the box reads it as
            // 2024/03/05 and echoes the Minguo form zero-padded.
            page = b.Post("Default.aspx", new Dictionary<string, string> { { "date", "113/3/5" }, { "amount", "1,234.567" }, { "read", "Read" } });
            Assert.Contains("Date: 2024/03/05 | Minguo: 113/03/05 | IsDate: True", page);
            // An empty box gives empty dates and IsDate False rather than an error.
            page = b.Post("Default.aspx", new Dictionary<string, string> { { "date", string.Empty }, { "read", "Read" } });
            Assert.Contains("Date:  | Minguo:  | IsDate: False", page);

            b.Get(image);
            Assert.Equal(HttpStatusCode.OK, b.LastResponse.StatusCode);
            Assert.Equal("image/png", b.LastResponse.ContentType);
        }

        [Fact]
        public void DecimalBoxRoundsToItsDecimalPoint()
        {
            Browser b = new Browser();
            b.Get("Default.aspx");
            // The text 1,234.567 loses its group separator and is rounded to two places, 1234.57,
            // matching the DecimalPoint attribute checked below.
            string page = b.Post("Default.aspx", new Dictionary<string, string> { { "amount", "1,234.567" }, { "read", "Read" } });
            Assert.Contains("Decimal: 1234.57 | Value: 1234.57", page);
            Assert.Contains("class=\"DecimalBox\" DecimalPoint=\"2\"", page);
        }

        [Fact]
        public void MessageShowsOnceEncodedWithItsStylesheet()
        {
            Browser b = new Browser();
            b.Get("Default.aspx");
            string page = b.Post("Default.aspx", new Dictionary<string, string> { { "toolbar$txtSearch", "a & b < c" }, { "toolbar$search", "搜尋" } });
            Assert.Contains("class=\"ui-message-panel info\"", page);
            Assert.Contains("Action: Search, search: a &amp; b &lt; c", page);
            // The stylesheet link's href is read so the resource can be fetched; an empty result
            // would mean no link was rendered.
            string css = Field(page, "<link id=\"ui_message_panel\" href=\"([^\"]+)\"");
            Assert.NotEqual(string.Empty, css);

            b.Get(css);
            Assert.Equal(HttpStatusCode.OK, b.LastResponse.StatusCode);
            Assert.Equal("text/css", b.LastResponse.ContentType);

            // A fresh Get from the same Browser shows no panel, so the message appears only on the
            // response that raised it.
            Assert.DoesNotContain("ui-message-panel", b.Get("Default.aspx"));
        }

        [Fact]
        public void BackUrlComesBackWithTheWholeQueryString()
        {
            Browser b = new Browser();
            // The first request carries remember=1; a later request from the same Browser with no
            // query shows that full URL back, with every query value and the ampersands encoded.
            b.Get("controls.aspx?remember=1&a=1&b=2");
            string page = b.Get("controls.aspx");
            Assert.Contains("<span id=\"back-url\">http://127.0.0.1:8080/controls.aspx?remember=1&amp;a=1&amp;b=2</span>", page);
        }
    }
}
