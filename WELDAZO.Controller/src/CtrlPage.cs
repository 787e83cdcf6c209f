/*
 * Static helpers tied to the current HttpContext: they build and read the encrypted "__CODE" query
 * parameter through CtrlEncryption, send strings to the browser as file downloads, derive paths
 * and URLs from the request, and read the execution mode and per-menu mode parameters. The Go
 * overloads turn a page name and a WebParam into "page?query" plus a bookmark and redirect there.
 * GoMessagePage parks its settings in session and redirects with only a key. Every member reaches
 * HttpContext.Current, so each one can only run inside a live request.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Text;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WELDAZO.Controller
{
    public class CtrlPage
    {
        public const string MenuIDName = "MenuID";

        /// <summary>
        /// Query parameter name that carries the whole encrypted group; WebParam.ToString writes it
        /// through ParseEncryptedQueryString.
        /// </summary>
        public static string EncryptCodeWebParamName
        {
            get { return "__CODE"; }
        }
        /// <summary>
        /// Null or empty input gives an empty string instead of cipher text. The Base64 result is
        /// URL-encoded because its '+', '/' and '=' would otherwise be misread inside a query
        /// string.
        /// </summary>
        public static string ParseEncryptedQueryString(string _CurrentPlainQueryString)
        {
            if (string.IsNullOrEmpty(_CurrentPlainQueryString)) return string.Empty;
            return System.Web.HttpUtility.UrlEncode(CtrlEncryption.Get3DESEncryptedText(_CurrentPlainQueryString));
        }
        /// <summary>
        /// Example: "a=1" gives "__CODE=" followed by the URL-encoded cipher text; empty input
        /// gives just "__CODE=".
        /// </summary>
        public static string ParseEncryptedQueryStringWithName(string _CurrentPlainQueryString)
        {
            return EncryptCodeWebParamName + "=" + ParseEncryptedQueryString(_CurrentPlainQueryString);
        }
        /// <summary>
        /// Decrypts the value and parses the plain text as a query string. Any failure, such as bad
        /// Base64, a wrong key or a padding error, is swallowed and gives an empty collection, the
        /// same as empty input, so a caller cannot tell a damaged value from a missing one.
        /// </summary>
        public static System.Collections.Specialized.NameValueCollection ParseDecryptedQueryString(string _CurrentEncryptedWebParam)
        {
            if (!string.IsNullOrEmpty(_CurrentEncryptedWebParam))
            {
                try
                {
                    return System.Web.HttpUtility.ParseQueryString(CtrlEncryption.Get3DESDecryptedText(_CurrentEncryptedWebParam));
                }
                catch { }
            }
            return new System.Collections.Specialized.NameValueCollection();
        }

        /// <summary>
        /// Sends the string as an attachment. It clears anything already buffered, uses one
        /// encoding for both headers and body, and ends with Response.End, which stops the rest of
        /// the page by raising a ThreadAbortException. When the upper-cased user agent contains
        /// "IE", the file name is URL-encoded; every other agent gets the raw name.
        /// </summary>
        static void _WriteToClient(string HtmlContent, string ContentType, System.Text.Encoding FileHeaderEncoding, string AsFileName)
        {
            if (Request.UserAgent.ToUpper().Contains("IE")) AsFileName = System.Web.HttpUtility.UrlEncode(AsFileName);
            System.Web.HttpContext.Current.Response.Clear();
            System.Web.HttpContext.Current.Response.Buffer = true;
            System.Web.HttpContext.Current.Response.HeaderEncoding = FileHeaderEncoding;
            System.Web.HttpContext.Current.Response.ContentType = ContentType;
            System.Web.HttpContext.Current.Response.ContentEncoding = FileHeaderEncoding;
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + AsFileName);
            System.Web.HttpContext.Current.Response.Write(HtmlContent);
            System.Web.HttpContext.Current.Response.End();
        }
        public static void WriteToClient(string HtmlContent, string ContentType, System.Text.Encoding FileHeaderEncoding, string AsFileName)
        {
            _WriteToClient(HtmlContent, ContentType, FileHeaderEncoding, AsFileName);
        }
        public static void WriteToClient(string HtmlContent, string ContentType, string AsFileName)
        {
            _WriteToClient(HtmlContent, ContentType, System.Text.Encoding.UTF8, AsFileName);
        }
        /// <summary>
        /// Only the content type is fixed. The content is written exactly as given and is not
        /// converted to any spreadsheet format.
        /// </summary>
        public static void WriteToClientAsExcel(string HtmlContent, System.Text.Encoding FileHeaderEncoding, string AsFileName)
        {
            _WriteToClient(HtmlContent, "application/ms-excel", FileHeaderEncoding, AsFileName);
        }
        public static void WriteToClientAsExcel(string HtmlContent, string AsFileName)
        {
            _WriteToClient(HtmlContent, "application/ms-excel", System.Text.Encoding.UTF8, AsFileName);
        }
        /// <summary>
        /// Every other helper goes through this property. Setting it replaces the context that all
        /// of them see.
        /// </summary>
        public static HttpContext Current
        {
            get { return HttpContext.Current; }
            set { HttpContext.Current = value; }
        }
        public static HttpResponse Response
        {
            get { return Current.Response; }
        }
        public static HttpRequest Request
        {
            get { return Current.Request; }
        }
        public static System.Web.SessionState.HttpSessionState Session
        {
            get { return Current.Session; }
        }
        /// <summary>
        /// Example: a request mapped to ...\orders\list.aspx gives "list.aspx". The Go overloads
        /// without a page name redirect to this relative name, so they stay in the same directory.
        /// </summary>
        public static string CurrentPageName
        {
            get
            {
                return System.IO.Path.GetFileName(System.Web.HttpContext.Current.Request.PhysicalPath);
            }
        }
        public static string CurrentDirectoryPath
        {
            get
            {
                return System.IO.Path.GetDirectoryName(System.Web.HttpContext.Current.Request.PhysicalPath);
            }
        }
        /// <summary>
        /// Example: ApplicationPath "/shop" becomes "/shop/", while a root "/" stays as it is. Port
        /// 8080 becomes ":8080", and the scheme's default port becomes empty. The result is scheme,
        /// "://", host, port and path, and it always ends with "/".
        /// </summary>
        public static string GetHttpRootPath()
        {
            string vDirName;
            string port;
            vDirName = System.Web.HttpContext.Current.Request.ApplicationPath;
            port = System.Web.HttpContext.Current.Request.Url.Port.ToString();
            if (vDirName != "/")
            {
                vDirName = vDirName + "/";
            }
            if (System.Web.HttpContext.Current.Request.Url.IsDefaultPort)
            {
                port = string.Empty;
            }
            else
            {
                port = ":" + port;
            }
            return System.Web.HttpContext.Current.Request.Url.Scheme + "://" + System.Web.HttpContext.Current.Request.Url.Host + port + vDirName;
        }
        public static string AbsoluteUri
        {
            get
            {
                return Request.Url.AbsoluteUri;
            }
        }
        /// <summary>
        /// Authority already includes the port when it is not the default. LocalPath leaves out the
        /// query and the fragment.
        /// </summary>
        public static string CurrentAbsoluteUriWithoutParameter
        {
            get
            {
                return string.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, Request.Url.LocalPath);
            }
        }
        /// <summary>
        /// Reads "mode" from GetX.Val and matches it against the ExecModes string constants. Any
        /// value that matches none of them gives ExecuteMode.Nothing.
        /// </summary>
        public static ExecuteMode CurrentExecuteMode
        {
            get
            {
                switch (GetX.Val["mode"])
                {
                    case ExecModes.Add: return ExecuteMode.Add;
                    case ExecModes.Edit: return ExecuteMode.Edit;
                    case ExecModes.Delete: return ExecuteMode.Delete;
                    case ExecModes.View: return ExecuteMode.View;
                    case ExecModes.Search: return ExecuteMode.Search;
                    case ExecModes.List: return ExecuteMode.List;
                    case ExecModes.History: return ExecuteMode.History;
                    case ExecModes.Define1: return ExecuteMode.Define1;
                    case ExecModes.Define2: return ExecuteMode.Define2;
                    case ExecModes.Define3: return ExecuteMode.Define3;
                    case ExecModes.Define4: return ExecuteMode.Define4;
                    case ExecModes.Define5: return ExecuteMode.Define5;
                    case ExecModes.Define6: return ExecuteMode.Define6;
                    case ExecModes.Define7: return ExecuteMode.Define7;
                    case ExecModes.Define8: return ExecuteMode.Define8;
                }
                return ExecuteMode.Nothing;
            }
        }
        /// <summary>
        /// Finds the menu row for the request's MenuID and splits its mnuMode text into pairs.
        /// Example: "mode=edit&amp;type=2" gives {mode: edit, type: 2}. The result stays empty when
        /// MenuID is missing or empty, when no row matches, or when mnuMode is null or empty.
        /// </summary>
        public static SortedList<string, string> CurrentModeParametersOfMenuID
        {
            get
            {
                SortedList<string, string> outputParam = new SortedList<string, string>();

                // Request[...] searches form fields, cookies and server variables as well as the
                // query string.
                if (Current.Request[MenuIDName] != null)
                {
                    string MenuID = Current.Request[MenuIDName];

                    if (MenuID.Length > 0)
                    {
                        DataRow menuRow = null;

                        // With EnableCache set to "1", the whole menu table is cached and filtered
                        // in memory. Any other value queries a single row with a bound parameter.
                        if (CtrlWebConfig.GetAppSetting("EnableCache") == "1")
                        {
                            object objDT = CtrlCache.GetVal("DataTable_SysMenuBase");
                            DataTable dt = null;

                            if (objDT != null)
                            {
                                dt = (DataTable)objDT;
                            }
                            else
                            {
                                SQLScript ss1 = new SQLScript();
                                ss1.SQL = "SELECT PK_mnuNo,mnuMode";
                                ss1.SQL = "FROM sysMenuBase";
                                dt = WELDAZO.Controller.CtrlDB.ExecQuery(ss1);

                                // An empty result is not cached, so the next call queries the
                                // database again.
                                if (dt.Rows.Count > 0)
                                {
                                    WELDAZO.Controller.CtrlCache.SetVal("DataTable_SysMenuBase", dt, 30);
                                }
                            }

                            if (dt.Rows.Count > 0)
                            {
                                // Single quotes are doubled because the DataTable.Select filter is
                                // an expression string, so a MenuID containing ' is still compared
                                // literally.
                                DataRow[] ret = dt.Select(string.Format("PK_mnuNo='{0}'", MenuID.Replace("'", "''")));

                                if (ret.Length > 0)
                                {
                                    menuRow = ret[0];
                                }
                            }
                        }
                        else
                        {
                            SQLScript ss1 = new SQLScript();
                            ss1.SQL = "SELECT mnuMode";
                            ss1.SQL = "FROM sysMenuBase";
                            ss1.SQL = "WHERE PK_mnuNo = @MenuID";
                            DataTable dt = WELDAZO.Controller.CtrlDB.ExecQuery(ss1, new DBParam("@MenuID", MenuID));

                            if (dt.Rows.Count > 0)
                            {
                                menuRow = dt.Rows[0];
                            }
                        }

                        if (menuRow != null)
                        {
                            if (menuRow["mnuMode"] != System.DBNull.Value)
                            {
                                string modeParams = menuRow["mnuMode"].ToString();

                                if (modeParams.Length > 0)
                                {
                                    string[] pairs = modeParams.Split('&');

                                    if (pairs.Length > 0)
                                    {
                                        foreach (string each in pairs)
                                        {
                                            string[] keyValue = each.Split('=');

                                            // A piece such as "a" or "a=b=c" does not split into
                                            // exactly two parts and is skipped.
                                            if (keyValue.Length == 2)
                                            {
                                                // SortedList.Add throws ArgumentException if the
                                                // same key appears twice in mnuMode.
                                                outputParam.Add(keyValue[0], keyValue[1]);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return outputParam;
            }
        }
        /// <summary>
        /// Encodes twice. "a b" becomes "a+b" and then "a%2bb"; GetDecodedUrl undoes both passes.
        /// </summary>
        public static string GetEncodedUrl(string txt)
        {
            return Current.Server.UrlEncode(Current.Server.UrlEncode(txt));
        }
        public static string GetDecodedUrl(string txt)
        {
            return Current.Server.UrlDecode(Current.Server.UrlDecode(txt));
        }
        /// <summary>
        /// Both arguments must be absolute URIs, or the Uri constructor throws UriFormatException.
        /// </summary>
        public static string GetRelativePath(string BasePath, string TargetPath)
        {
            Uri u1 = new Uri(BasePath);
            Uri u2 = new Uri(TargetPath);
            return u1.MakeRelativeUri(u2).ToString();
        }

        #region " Go "
        /// <summary>
        /// Response.Redirect(string) ends the response, so in the normal case code placed after any
        /// Go call does not run.
        /// </summary>
        private static void _Go(string address)
        {
            System.Web.HttpContext.Current.Response.Redirect(address);
        }
        private static string _GetExecModesString(WELDAZO.Controller.ExecuteMode ExecMode)
        {
            return ExecModes.GetExecModeString(ExecMode);
        }
        /// <summary>
        /// If the mode string is empty, WebParam drops the pair and the bare page name is used.
        /// </summary>
        public static void Go(ExecuteMode mode)
        {
            string url = CurrentPageName;
            WebParam param = new WebParam("mode", _GetExecModesString(mode));
            string s = param.ToString();

            if (s.Length > 0)
            {
                _Go(url + "?" + s);
            }
            else
            {
                _Go(url);
            }
        }
        public static void Go(WebParam param)
        {
            string url = CurrentPageName;

            if (param.Count > 0)
            {
                string s = param.ToString();

                if (s.Length > 0)
                {
                    _Go(url + "?" + s);
                }
            }
            else
            {
                _Go(url);
            }
        }
        /// <summary>
        /// Writes "mode" into the caller's WebParam, replacing any earlier mode, so the object is
        /// still changed after the call. Bookmarker is appended as it stands after the query and
        /// must carry its own '#'. Example: "list.aspx?id=5&amp;mode=" followed by the mode string
        /// and then "#top".
        /// </summary>
        public static void Go(ExecuteMode mode, WebParam param)
        {
            string url = CurrentPageName;
            param.Add("mode", _GetExecModesString(mode));
            string s = param.ToString();

            if (s.Length > 0)
            {
                s = url + "?" + s;
            }
            else
            {
                s = url;
            }

            _Go(s + param.Bookmarker);
        }
        public static void Go()
        {
            _Go(CurrentPageName);
        }
        public static void Go(string PageName)
        {
            _Go(PageName);
        }
        public static void Go(string PageName, ExecuteMode mode)
        {
            WebParam param = new WebParam("mode", _GetExecModesString(mode));
            string s = param.ToString();

            if (s.Length > 0)
            {
                _Go(PageName + "?" + s);
            }
            else
            {
                _Go(PageName);
            }
        }
        /// <summary>
        /// PageName is used unchanged, whether it is relative or absolute. The bookmark is appended
        /// only when there are parameters.
        /// </summary>
        public static void Go(string PageName, WebParam param)
        {
            if (param.Count > 0)
            {
                string s = param.ToString();

                if (s.Length > 0)
                {
                    s = PageName + "?" + s;
                }
                else
                {
                    s = PageName;
                }

                _Go(s + param.Bookmarker);
            }
            else
            {
                _Go(PageName);
            }
        }
        /// <summary>
        /// Like the mode overload for the current page, but the target is PageName. The caller's
        /// WebParam also keeps the added mode here.
        /// </summary>
        public static void Go(string PageName, ExecuteMode mode, WebParam param)
        {
            param.Add("mode", _GetExecModesString(mode));
            string s = param.ToString();

            if (s.Length > 0)
            {
                s = PageName + "?" + s;
            }
            else
            {
                s = PageName;
            }

            _Go(s + param.Bookmarker);
        }
        #endregion

        /// <summary>
        /// Redirects to the full current URL, query string included. The browser follows the
        /// redirect with a GET, so posted form data is not sent again.
        /// </summary>
        public static void Refresh()
        {
            Response.Redirect(System.Web.HttpContext.Current.Request.Url.AbsoluteUri);
        }
        /// <summary>
        /// Stores the message settings in session under a new GUID and puts only that GUID in the
        /// URL as SessID, so the message text never appears in the address. Each call adds a new
        /// session entry.
        /// </summary>
        private static void _GoMessagePage(string PageName, string Message, short Countdown, string URL, string URLTitle)
        {
            Guid newGuid = System.Guid.NewGuid();

            WELDAZO.Controller.MsgBoxSetting info = new WELDAZO.Controller.MsgBoxSetting();
            info.Message = Message;
            info.Countdown = Countdown;
            info.URL = URL;
            info.URLTitle = URLTitle;
            CtrlSession.SetVal(newGuid.ToString(), info);

            Go(PageName, new WebParam("SessID", newGuid.ToString()));
        }
        /// <summary>
        /// An absolute address under the application root, built with GetHttpRootPath.
        /// </summary>
        public static string DefaultMessagePageName
        {
            get
            {
                return CtrlPage.GetHttpRootPath() + "msgbox.aspx";
            }
        }
        /// <summary>
        /// Countdown 0 and an empty URL and title are passed for the other settings.
        /// </summary>
        public static void GoMessagePage(string Message)
        {
            _GoMessagePage(DefaultMessagePageName, Message, 0, string.Empty, string.Empty);
        }
        public static void GoMessagePage(string Message, short Countdown, string URL, string URLTitle)
        {
            _GoMessagePage(DefaultMessagePageName, Message, Countdown, URL, URLTitle);
        }
    }
}
