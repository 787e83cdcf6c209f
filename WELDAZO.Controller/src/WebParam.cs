using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;

namespace WELDAZO.Controller
{
    /// <summary>
    /// Web 參數建構類別
    /// </summary>
    [Serializable()]
    public class WebParam
    {

        #region Field's
        /// <summary>
        /// 網頁參數(非加密)
        /// </summary>
        private Dictionary<string, string> ePlain;
        /// <summary>
        /// 網頁參數(加密)
        /// </summary>
        private Dictionary<string, string> eEncrypt;
        #endregion

        #region Event's
        /// <summary>
        /// 建構網頁參數物件
        /// </summary>
        private void _Create()
        {
            ePlain = new Dictionary<string, string>();
            eEncrypt = new Dictionary<string, string>();
        }

        /// <summary>
        /// 新增網頁參數
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        private void _Add(string key, string val)
        {
            // Null or empty keys and values are silently dropped, so an empty value can never be
            // sent.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(val))
                return;
            // A key lives in only one of the two dictionaries; an earlier entry in either is
            // removed before the new one is stored in plain form.
            if (ePlain.ContainsKey(key))
            {
                ePlain.Remove(key);
            }
            else if (eEncrypt.ContainsKey(key))
            {
                eEncrypt.Remove(key);
            }
            ePlain.Add(key, val);
        }

        /// <summary>
        /// Mirror of _Add that stores the pair in the encrypted group, moving it out of the plain
        /// group if present.
        /// </summary>
        private void _AddToEncrypt(string key, string val)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(val))
                return;
            if (ePlain.ContainsKey(key))
            {
                ePlain.Remove(key);
            }
            else if (eEncrypt.ContainsKey(key))
            {
                eEncrypt.Remove(key);
            }
            eEncrypt.Add(key, val);
        }
        #endregion

        #region Property's
        private string _bookmarker = string.Empty;
        #endregion

        #region Constructor's
        /// <summary>
        /// 建構網頁參數物件
        /// </summary>
        public WebParam()
        {
            _Create();
        }
        /// <summary>
        /// 建構網頁參數物件
        /// </summary>
        /// <param name="HasMenuID">是否帶有 MenuID 參數(讀取 HttpContext.Current.Request.QueryString["MenuID"])</param>
        public WebParam(bool HasMenuID)
        {
            _Create();
            if (HasMenuID)
            {
                // Reads MenuID from the current request; when it is missing or empty, _Add ignores
                // it and no MenuID is carried.
                _Add(CtrlPage.MenuIDName, CtrlPage.Current.Request[CtrlPage.MenuIDName]);
            }
        }
        /// <summary>
        /// 建構網頁參數物件
        /// </summary>
        /// <param name="ParamKey">網頁參數名稱</param>
        /// <param name="ParamValue">網頁參數值</param>
        public WebParam(string ParamKey, string ParamValue)
        {
            _Create();
            _Add(ParamKey, ParamValue);
        }
        #endregion

        #region Method's

        /// <summary>
        /// 取得網頁參數物件 Count 值
        /// </summary>
        public int Count
        {
            get
            {
                // Counts both groups; each key is in only one of them, so there is no double
                // counting.
                return ePlain.Count + eEncrypt.Count;
            }
        }

        /// <summary>
        /// 網頁參數書籤標記
        /// </summary>
        public string Bookmarker
        {
            get
            {
                return _bookmarker;
            }
            set
            {
                _bookmarker = value;
            }
        }

        /// <summary>
        /// 新增網頁參數
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void Add(string key, string val)
        {
            _Add(key, val);
        }

        /// <summary>
        /// 新增網頁參數
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void Add(string key, int val)
        {
            // Numbers are turned into text with the current culture's formatting.
            _Add(key, val.ToString());
        }

        /// <summary>
        /// 新增網頁參數
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void Add(string key, short val)
        {
            _Add(key, val.ToString());
        }

        /// <summary>
        /// 新增網頁參數
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void Add(string key, long val)
        {
            _Add(key, val.ToString());
        }

        /// <summary>
        /// 新增網頁參數
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void Add(string key, double val)
        {
            // Uses current-culture ToString, so a value like 1.5 may be written with a comma
            // decimal separator under some cultures.
            _Add(key, val.ToString());
        }

        /// <summary>
        /// 新增網頁參數
        /// </summary>
        /// <param name="mode">目錄建檔執行模式</param>
        public void Add(ExecuteMode mode)
        {
            // Any previous mode is cleared first so ExecuteMode.Nothing removes the parameter
            // instead of leaving the old value.
            Remove("mode");
            if (mode != ExecuteMode.Nothing)
                _Add("mode", ExecModes.GetExecModeString(mode));
        }


        /// <summary>
        /// (進階用法)新增網頁參數加密
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void AddToEncrypt(string key, string val)
        {
            _AddToEncrypt(key, val);
        }

        /// <summary>
        /// (進階用法)新增網頁參數加密
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void AddToEncrypt(string key, int val)
        {
            _AddToEncrypt(key, val.ToString());
        }

        /// <summary>
        /// (進階用法)新增網頁參數加密
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void AddToEncrypt(string key, short val)
        {
            _AddToEncrypt(key, val.ToString());
        }
        /// <summary>
        /// (進階用法)新增網頁參數加密
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void AddToEncrypt(string key, long val)
        {
            _AddToEncrypt(key, val.ToString());
        }

        /// <summary>
        /// (進階用法)新增網頁參數加密
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        /// <param name="val">網頁參數值</param>
        public void AddToEncrypt(string key, double val)
        {
            _AddToEncrypt(key, val.ToString());
        }
        /// <summary>
        /// 檢查網頁是否存在參數值
        /// </summary>
        /// <param name="paramName">參數名稱</param>
        /// <returns>是或否</returns>
        public bool HasParam(string paramName)
        {
            // Looks in both groups, so an encrypted parameter also counts as present.
            if (ePlain.ContainsKey(paramName))
                return true;
            else if (eEncrypt.ContainsKey(paramName))
                return true;
            else
                return false;
        }
        /// <summary>
        /// 移除網頁參數
        /// </summary>
        /// <param name="key">網頁參數名稱</param>
        public void Remove(string key)
        {
            // Only one group can hold the key, so removing from the first match is enough.
            if (ePlain.ContainsKey(key))
            {
                ePlain.Remove(key);
            }
            else if (eEncrypt.ContainsKey(key))
            {
                eEncrypt.Remove(key);
            }
        }

        /// <summary>
        /// 取得網頁參數字串(網址後段 '?' 問號後面的部分)
        /// </summary>
        /// <returns>網頁參數字串(網址後段 '?' 問號後面的部分)</returns>
        [Obsolete("請改用 ToString()")]
        public string GetWebParamsString()
        {
            return this.ToString();
        }

        /// <summary>
        /// 表示傳入之參數的字串表示式。
        /// </summary>
        /// <returns>URL中問號('?')後的參數字串</returns>
        public override string ToString()
        {
            // Builds the text after '?': plain pairs first, then a single encrypted pair, joined
            // with '&'.
            string val = string.Empty;
            List<string> param = new List<string>();

            if (ePlain.Count > 0)
            {
                foreach (KeyValuePair<string, string> kv in ePlain)
                {
                    // Values are URL-encoded, so an '&', '=' or space in one stays in that value.
                    param.Add(string.Format("{0}={1}", kv.Key, HttpUtility.UrlEncode(kv.Value)));
                }
                val = string.Join("&", param.ToArray());
                param.Clear();
            }

            if (eEncrypt.Count > 0)
            {
                foreach (KeyValuePair<string, string> kv in eEncrypt)
                {
                    param.Add(string.Format("{0}={1}", kv.Key, HttpUtility.UrlEncode(kv.Value)));
                }
                // All encrypted pairs are joined as one query string and encrypted as a whole;
                // e.g. {a=1, b=2} becomes "<name>=" plus the encryption of "a=1&b=2".
                string EncryptCode = CtrlPage.EncryptCodeWebParamName + "=" + CtrlPage.ParseEncryptedQueryString(string.Join("&", param.ToArray()));
                if (param.Count > 0)
                {
                    // The encrypted pair is appended after the plain pairs, or stands alone when
                    // there are none.
                    if (val.Length.Equals(0)) { val = EncryptCode; } else { val = string.Format("{0}&{1}", val, EncryptCode); }
                }
            }

            return val;
        }

        /// <summary>
        /// 使用目前傳遞的網址參數
        /// </summary>
        public void UseCurrent()
        {
            // Copies every query-string key of the current request into the plain group; keys
            // already present are replaced.
            string key;
            // AllKeys can contain a null entry for a bare value with no name; _Add ignores it
            // because the key is empty.
            string[] keys = CtrlPage.Current.Request.QueryString.AllKeys;
            for (int cnt = 0; cnt < keys.Length; cnt++)
            {
                key = keys[cnt];
                // The value is read through Request[key], which also searches form, cookies and
                // server variables, not only the query string.
                _Add(key, CtrlPage.Current.Request[key]);
            }
        }

        /// <summary>
        /// 使用目前傳遞的網址參數
        /// </summary>
        [Obsolete("請改用 UseCurrent()")]
        public void UseCurrentWebParameters()
        {
            // Same behaviour as UseCurrent.
            string key;
            string[] keys = CtrlPage.Current.Request.QueryString.AllKeys;
            for (int cnt = 0; cnt < keys.Length; cnt++)
            {
                key = keys[cnt];
                _Add(key, CtrlPage.Current.Request[key]);
            }
        }
        #endregion
    }
}
