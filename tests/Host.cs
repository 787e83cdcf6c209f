/*
 * Starts the example web site for the request tests and gives them a cookie-keeping HTTP client.
 * Host runs example/start.sh through bash with the tests' web folder as its argument, polls the
 * default page until it answers with a known marker, and on Dispose sends TERM to the script's
 * process. HostCollection makes xUnit build one Host for every test class marked with the Host
 * collection and dispose it after the last of them. Browser remembers the last page it fetched so
 * Post can copy that page's hidden fields, and both Get and Post go through Send, which attaches
 * the one shared cookie container.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Runs the example site as README's start command does (example/start.sh), with the test
    /// pages of tests/web beside the example's, and stops it when the tests end.
    /// </summary>
    public class Host : IDisposable
    {
        /// <summary>
        /// Base address that every relative path is resolved against; the site started below is
        /// expected to listen there.
        /// </summary>
        public const string Root = "http://127.0.0.1:8080/";
        private readonly Process _start;

        public Host()
        {
            // Walks four folders up from the test output folder to reach the repository root, so
            // the tests must run from the build's usual output path.
            string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            // Both paths are wrapped in double quotes so folders with spaces stay single arguments
            // to bash.
            ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + Path.Combine(repo, "example", "start.sh") + "\" \"" + Path.Combine(repo, "tests", "web") + "\"");
            info.UseShellExecute = false;
            _start = Process.Start(info);
            // Polls up to 240 times, half a second apart, for about two minutes. A connection
            // failure is swallowed because the site is not up yet, and a page without PagerStyle1
            // also counts as not ready.
            for (int i = 0; i < 240; i++)
            {
                try
                {
                    if (new Browser().Get("Default.aspx").Contains("PagerStyle1"))
                    {
                        return;
                    }
                }
                catch (WebException)
                {
                }
                Thread.Sleep(500);
            }
            throw new Exception("the example site did not start");
        }

        public void Dispose()
        {
            // Sends TERM to the bash process running the script and waits for kill itself to
            // finish, then gives the script up to 20 seconds to exit.
            Process.Start("kill", "-TERM " + _start.Id).WaitForExit();
            _start.WaitForExit(20000);
        }
    }

    /// <summary>
    /// The test classes that share one running host.
    /// </summary>
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<Host>
    {
    }

    /// <summary>
    /// A browser of one session: keeps cookies, follows redirects on request, posts forms back
    /// with their hidden fields.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// Shared by every request of this browser, which keeps one session across its Get and Post
        /// calls.
        /// </summary>
        private readonly CookieContainer _cookies = new CookieContainer();
        /// <summary>
        /// Body of the most recent response, error pages included; Post reads hidden fields from
        /// it, so a Post must follow a Get of the same form.
        /// </summary>
        private string _lastPage = string.Empty;

        public HttpWebResponse LastResponse { get; private set; }

        /// <summary>
        /// The first group of each match of the pattern in the text.
        /// </summary>
        public static string[] Captures(string text, string pattern)
        {
            List<string> values = new List<string>();
            foreach (Match m in Regex.Matches(text, pattern))
            {
                values.Add(m.Groups[1].Value);
            }
            return values.ToArray();
        }

        public string Get(string path, bool followRedirects = true)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(Host.Root), path));
            request.AllowAutoRedirect = followRedirects;
            return Send(request);
        }

        /// <summary>
        /// Posts the last page's form back with its hidden fields and the given fields.
        /// </summary>
        public string Post(string path, IDictionary<string, string> fields)
        {
            Dictionary<string, string> all = new Dictionary<string, string>();
            // Matches only inputs written with type, name, id and value in that order and in
            // double quotes; hidden fields written any other way are not sent back. Values are
            // HTML-decoded because they come from markup.
            foreach (Match m in Regex.Matches(_lastPage, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            {
                all[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            }
            // Given fields are added last, so they replace any hidden field of the same name.
            foreach (KeyValuePair<string, string> f in fields)
            {
                all[f.Key] = f.Value;
            }
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> f in all)
            {
                // Keys and values are URL-encoded; UrlEncode writes a space as +, which form
                // decoding reads back as a space.
                body.Append(body.Length > 0 ? "&" : string.Empty).Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value));
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(Host.Root), path));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] data = Encoding.UTF8.GetBytes(body.ToString());
            using (Stream s = request.GetRequestStream())
            {
                s.Write(data, 0, data.Length);
            }
            return Send(request);
        }

        private string Send(HttpWebRequest request)
        {
            request.CookieContainer = _cookies;
            request.Timeout = 120000;
            request.UserAgent = "WELDAZO.Tests";
            HttpWebResponse response;
            try
            {
                // An HTTP error status makes GetResponse throw. The response carried by the
                // exception is kept so tests can read error pages and status codes, while a
                // failure with no response, such as a refused connection, still throws.
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = (HttpWebResponse)ex.Response;
            }
            LastResponse = response;
            // The body is always read as UTF-8, whatever charset the response declares.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                _lastPage = reader.ReadToEnd();
            }
            return _lastPage;
        }
    }
}
