/*
 * Remembers the values of search controls on a page in a browser cookie and puts them back on a
 * later request. An instance collects controls through Add and writes them with Remember into one
 * shared cookie, under a subkey built from the current URL path, so each page keeps its own set.
 * The static members read that subkey back: DataBind finds controls by ID and sets their values,
 * while HasParam, GetVal and Count look up entries. BeginCache stores the parsed entries in
 * Session so later reads skip the cookie, and EndCache or Remember drops that cache again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

namespace WELDAZO.Controller
{
    public class SearchPackList
    {
        #region 參數區

        /// <summary>
        /// One cookie holds the entries of every page; pages differ only by subkey.
        /// </summary>
        const string CookieName = "TM_SearchPackList";

        /// <summary>
        /// 取得當下Url完整路徑(不含http://...)，用以做為Cookie中子値儲存
        /// </summary>
        static string CurrentUrlFullPathCookieName
        {
            get
            {
                StringOf SubCookieName = new StringOf("_");
                // For a path /app/search_list.aspx the segments are "/", "app/" and
                // "search_list.aspx", giving the subkey app_search.list.aspx.
                foreach (string seg in System.Web.HttpContext.Current.Request.Url.Segments)
                {
                    if (seg == "/")
                        continue;
                    // Underscores become dots because StringOf.Add throws on a value that contains
                    // its separator "_".
                    SubCookieName.Add(seg.Replace("/","").Replace("_","."));
                }
                return SubCookieName.ToStringOf();
            }
        }

        /// <summary>
        /// 取得當下網頁存放Serch Session Name
        /// </summary>
        static string SessionName
        {
            get
            {
                // Keyed by page like the cookie subkey, so each page reads its own cached entries.
                return "TM_SearchPackList_" + CurrentUrlFullPathCookieName;
            }
        }

        enum ControlValueType
        {
            Text, Value, SelectedValue, Checked
        }
        /// <summary>
        /// One remembered control: the name callers look it up by, the control ID used to find it
        /// again, its value as text, and the kind of value.
        /// </summary>
        class SearchPack
        {
            string _ParamName;
            public string ParamName
            {
                get { return _ParamName; }
                set { _ParamName = value; }
            }
            
            string _ControlID;
            public string ControlID
            {
                get { return _ControlID; }
                set { _ControlID = value; }
            }

            string _Value;
            public string Value
            {
                get { return _Value; }
                set { _Value = value; }
            }
            ControlValueType _ValueType;
            public ControlValueType ValueType
            {
                get { return _ValueType; }
                set { _ValueType = value; }
            }
        }

        /// <summary>
        /// 存放列表
        /// </summary>
        Dictionary<string, SearchPack> _SearchPackList = new Dictionary<string, SearchPack>();

        #endregion

        public SearchPackList() { }

        /// <summary>
        /// 初始化並直接將控制項加入Cookie列表
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="ctrl"></param>
        public SearchPackList(string paramName, Control ctrl)
        {
            _Add(paramName, ctrl, ControlValueType.Text);
        }

        /// <summary>
        /// The tp argument is overwritten by the kind matched from the control's type, and any
        /// other control type throws. Adding an existing paramName again replaces the earlier
        /// entry, and the value is read at this moment, so later changes to the control are not
        /// captured until Add is called again.
        /// </summary>
        private void _Add(string paramName, Control ctrl, ControlValueType tp)
        {

            if (_SearchPackList.ContainsKey(paramName))
                _SearchPackList.Remove(paramName);

            if (ctrl is TextBox)
                tp = ControlValueType.Text;
            else if (ctrl is ListBox)
                tp = ControlValueType.SelectedValue;
            else if (ctrl is CheckBox)
                tp = ControlValueType.Checked;
            else if (ctrl is DropDownList)
                tp = ControlValueType.SelectedValue;
            else if (ctrl is HiddenField)
                tp = ControlValueType.Value;
            else if (ctrl is Label)
                tp = ControlValueType.Text;
            else if (ctrl is Literal)
                tp = ControlValueType.Text;
            else if (ctrl is Button)
                tp = ControlValueType.Text;
            else if (ctrl is RadioButton)
                tp = ControlValueType.Checked;
            else if (ctrl is RadioButtonList)
                tp = ControlValueType.SelectedValue;
            else
                throw new Exception("SearchPackList 不允許加入 " + ctrl.ID + "的控制項類型");

            SearchPack sp = new SearchPack();
            sp.ParamName = paramName;
            sp.ControlID = ctrl.ID;
            sp.ValueType = tp;
            sp.Value = CtrlWebControl.GetVal(ref ctrl);
            _SearchPackList.Add(paramName, sp);
        }

        /// <summary>
        /// 加入控制項記憶
        /// </summary>
        /// <param name="paramName">定義此記憶名稱，當使用DataBind(Page page)時，可用此名稱取值</param>
        /// <param name="ctrl">控制項(ID勿重複)</param>
        public void Add(string paramName, Control ctrl)
        {
            _Add(paramName, ctrl, ControlValueType.Text);
        }

        /// <summary>
        /// 開始記憶
        /// </summary>
        public void Remember()
        {
            //取消暫存(因為快取中的記錄會優先被載入)
            RemoveCache();
            

            List<string> buildlist = new List<string>();

            //建立清單陣列成string
            foreach (KeyValuePair<string, SearchPack> de in _SearchPackList)
            {
                SearchPack sp = de.Value;
                // Each entry becomes name=controlID.Kind>value with only the value URL-encoded,
                // for example keyword=txtKey.Text>a%26b; a name or control ID holding =, > or .
                // will not split back into the expected parts on reading, and that entry is
                // dropped.
                buildlist.Add(string.Format("{0}={1}.{2}>{3}", sp.ParamName, sp.ControlID, sp.ValueType.ToString(), HttpUtility.UrlEncode(sp.Value)));
            }

            //以&符號聯合字串
            string contents = HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(string.Join("&", buildlist.ToArray()))));

            //送回客戶端的Cookie做設定
            HttpCookie searchCookie = HttpContext.Current.Request.Cookies[CookieName];
            // An existing cookie keeps the subkeys of other pages and only this page's subkey is
            // overwritten; neither branch sets an expiry.
            if (searchCookie != null)
            {
                searchCookie[CurrentUrlFullPathCookieName] = contents;
                HttpContext.Current.Response.SetCookie(searchCookie);
            }
            else
            {
                searchCookie = new HttpCookie(CookieName);
                searchCookie.Values[CurrentUrlFullPathCookieName] = contents;
                HttpContext.Current.Response.Cookies.Add(searchCookie);
            }
        }

        /// <summary>
        /// 將Cookie內容轉換為物件陣列陣列
        /// </summary>
        /// <returns>回傳物件陣列，以paramName，作為Key</returns>
        static Dictionary<string, SearchPack> ConvertCookieContentToSearchPackDictionary()
        {

            // Reads prefer the Session cache set by BeginCache, so while it exists the cookie is
            // not consulted, even after Clear has emptied this page's subkey.
            string sessionName = SessionName;

            //有快取放行
            if (HttpContext.Current.Session[sessionName] != null)
            {
                object obj = HttpContext.Current.Session[sessionName];
                if (obj is Dictionary<string, SearchPack>)
                {
                    return (Dictionary<string, SearchPack>)obj;
                }
            }



            Dictionary<string, SearchPack> contents = new Dictionary<string, SearchPack>();

            HttpCookie searchCookie = HttpContext.Current.Request.Cookies[CookieName];
            if (searchCookie != null)
            {
                string subValue = searchCookie[CurrentUrlFullPathCookieName];
                if (subValue != null)
                {
                    // Undoes Remember's encoding in reverse order: URL-decode, Base64-decode, then
                    // read as UTF-16 text; malformed Base64 makes FromBase64String throw.
                    string rawContent = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(HttpUtility.UrlDecode(subValue)));
                    string[] columns = CtrlString.Split(rawContent, "&");
                    foreach (string col in columns)
                    {
                        string[] vals = CtrlString.Split(col, "=");
                        // Each entry must yield exactly two parts at '=', then at '>', then at
                        // '.'; anything else is skipped without error.
                        if (vals.Length != 2)
                            continue;

                        string[] details = CtrlString.Split(vals[1], ">");

                        if (details.Length != 2)
                            continue;

                        string[] content = CtrlString.Split(details[0], ".");

                        if (content.Length != 2)
                            continue;

                        SearchPack spack = new SearchPack();
                        spack.ParamName = vals[0];
                        spack.ControlID = content[0];
                        spack.Value = HttpUtility.UrlDecode(details[1]);
                        // Enum.Parse throws on a kind name that is not a ControlValueType member,
                        // and Add throws if the same name appears twice in the cookie.
                        spack.ValueType = (ControlValueType)Enum.Parse(typeof(ControlValueType), content[1]);

                        contents.Add(spack.ParamName, spack);
                    }
                }
            }

            return contents;

        }

        /// <summary>
        /// 將Cookie內容轉換為物件陣列陣列
        /// </summary>
        /// <returns>回傳物件陣列</returns>
        static SearchPack[] ConvertCookieContentToSearchPackArray()
        {
            List<SearchPack> contents = new List<SearchPack>();

            Dictionary<string, SearchPack> dics = ConvertCookieContentToSearchPackDictionary();

            foreach (KeyValuePair<string, SearchPack> de in dics)
            {
                contents.Add(de.Value);
            }
            return contents.ToArray();
        }

        /// <summary>
        /// Only ControlID and Value are used; FindControl searches the container's own naming
        /// container, so controls nested in other naming containers, and IDs no longer on the page,
        /// are left untouched.
        /// </summary>
        static void _DataBind(Control container)
        {
            SearchPack[] sps = ConvertCookieContentToSearchPackArray();
            foreach (SearchPack sp in sps)
            {
                Control ctrl = container.FindControl(sp.ControlID);
                
                if (ctrl != null)
                {
                    CtrlWebControl.SetVal(ref ctrl, sp.Value);
                }
            }
        }

        public static void DataBind(IHttpHandler handler)
        {
            // The handler is expected to be a Control such as a Page; the as cast yields null
            // otherwise.
            Control container = handler as Control;
            _DataBind(container);
        }

        public static void DataBind(UserControl usercontrol)
        {
            _DataBind(usercontrol);
        }

        /// <summary>
        /// Empties only this page's subkey and does nothing when the request carries no such
        /// cookie; a Session cache from BeginCache stays in place.
        /// </summary>
        public static void Clear()
        {
            HttpCookie searchCookie = HttpContext.Current.Request.Cookies[CookieName];
            if (searchCookie != null)
            {
                searchCookie[CurrentUrlFullPathCookieName] = string.Empty;
                HttpContext.Current.Response.SetCookie(searchCookie);
            }
        }

        public static int Count
        {
            get
            {
                // Parses the cookie, or reads the cache, on each call.
                return ConvertCookieContentToSearchPackDictionary().Count;
            }
        }

        /// <summary>
        /// 開始暫存在Session中，以減輕Cookie負擔
        /// </summary>
        public static void BeginCache()
        {
            // Snapshots the current cookie entries into Session; until EndCache or Remember
            // removes it, ConvertCookieContentToSearchPackDictionary returns this dictionary
            // instead of parsing the cookie.
            Dictionary<string, SearchPack> slist = ConvertCookieContentToSearchPackDictionary();
            HttpContext.Current.Session[SessionName] = slist;
        }

        /// <summary>
        /// 停止快取
        /// </summary>
        public static void EndCache()
        {
            RemoveCache();
        }

        /// <summary>
        /// 移除快取
        /// </summary>
        static void RemoveCache()
        {
            string sessionName = SessionName;
            if (HttpContext.Current.Session[sessionName] != null)
                HttpContext.Current.Session.Remove(sessionName);
        }
        
        public static bool HasParam(string paramName)
        {
            // True for a remembered name even when its stored value is empty.
            if (ConvertCookieContentToSearchPackDictionary().ContainsKey(paramName))
                return true;
            else
                return false;
        }
        /// <summary>
        /// 取得暫存搜尋欄位值
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static string GetVal(string paramName)
        {
            // A missing name returns string.Empty, which looks the same as a remembered empty
            // value; HasParam tells the two apart.
            Dictionary<string, SearchPack> searchs = ConvertCookieContentToSearchPackDictionary();
            if (searchs.ContainsKey(paramName))
            {
                return searchs[paramName].Value;
            }
            else
                return string.Empty;
        }


        #region 保留隱藏屬性

        /// <summary>
        /// Calling GetHashCode throws, so instances cannot serve as keys in hash-based collections;
        /// EditorBrowsable only hides these members from editor listings.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int  GetHashCode()
        {
 	         throw new NotImplementedException("此方法不開放使用");
        }

        /// <summary>
        /// Hides the inherited static ReferenceEquals with an instance method that throws.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public new  bool ReferenceEquals(object objA,object objB)
        {
            throw new NotImplementedException("此方法不開放使用");
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override string ToString()
        {
            return base.ToString();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Hides object.GetType with a void method that throws; the inherited one stays reachable
        /// through a cast to object.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public new void GetType()
        {
            throw new NotImplementedException("此方法不開放使用");
        }

        #endregion
    }
}
