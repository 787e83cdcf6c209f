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
                _Add("MenuID", CtrlPage.Current.Request["MenuID"]);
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

        [Obsolete("請改用 ToString()")]
        /// <summary>
        /// 取得網頁參數字串(網址後段 '?' 問號後面的部分)
        /// </summary>
        /// <returns>網頁參數字串(網址後段 '?' 問號後面的部分)</returns>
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
            KeyValuePair<string, string> kv;
            
            if (ePlain.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in ePlain)
                {
                    kv = item;
                    // Values are URL-encoded, so an '&', '=' or space in one stays in that value.
                    param.Add(string.Format("{0}={1}", kv.Key, HttpUtility.UrlEncode(kv.Value)));
                }
                val = string.Join("&", param.ToArray());
                param.Clear();
            }

            if (eEncrypt.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in eEncrypt)
                {
                    kv = item;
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

        [Obsolete("請改用 UseCurrent()")]
        /// <summary>
        /// 使用目前傳遞的網址參數
        /// </summary>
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

    /// <summary>
    /// 資料表欄位名稱列表類別
    /// </summary>
    [Serializable()]
    public class ColumnNameList
    {
        /// <summary>
        /// Ordered list of column name and .NET type; duplicate names are kept, not merged.
        /// </summary>
        private List<KeyValuePair<string, Type>> columns;
        private void CreateList()
        {
            columns = new List<KeyValuePair<string, Type>>();
        }
        /// <summary>
        /// Maps the library's DataType enum to a runtime Type; any value not listed gives null.
        /// </summary>
        private Type _GetType(DataType dType)
        {
            Type _columnType = null;
            switch (dType)
            {
                case DataType.Boolean:
                    _columnType = typeof(bool);
                    break;
                case DataType.String:
                    _columnType = typeof(string);
                    break;
                case DataType.Int16:
                    _columnType = typeof(Int16);
                    break;
                case DataType.Int32:
                    _columnType = typeof(Int32);
                    break;
                case DataType.Int64:
                    _columnType = typeof(Int64);
                    break;
                case DataType.Double:
                    _columnType = typeof(Double);
                    break;
                case DataType.Char:
                    _columnType = typeof(char);
                    break;
                case DataType.DateTime:
                    _columnType = typeof(DateTime);
                    break;
                case DataType.Decimal:
                    _columnType = typeof(decimal);
                    break;
                case DataType.Single:
                    _columnType = typeof(float);
                    break;
                case DataType.SByte:
                    _columnType = typeof(sbyte);
                    break;
                case DataType.TimeSpan:
                    _columnType = typeof(TimeSpan);
                    break;
                case DataType.UInt16:
                    _columnType = typeof(UInt16);
                    break;
                case DataType.UInt32:
                    _columnType = typeof(UInt32);
                    break;
                case DataType.UInt64:
                    _columnType = typeof(UInt64);
                    break;
                case DataType.Byte:
                    _columnType = typeof(Byte);
                    break;
                default:
                    break;
            }
            return _columnType;
        }
        /// <summary>
        /// 建構資料表欄位名稱列表物件
        /// </summary>
        public ColumnNameList()
        {
            CreateList();
        }
        /// <summary>
        /// 建構資料表欄位名稱列表物件
        /// </summary>
        /// <param name="ColumnNames">欄位名稱陣列</param>
        public ColumnNameList(string[] ColumnNames)
        {
            CreateList();

            foreach (string columnName in ColumnNames)
            {
                Add(columnName);
            }
        }

        /// <summary>
        /// 資料欄位新增
        /// </summary>
        /// <param name="ColumnName">欄位名稱</param>
        public void Add(string ColumnName)
        {
            // A column added by name alone is typed as string.
            KeyValuePair<string, Type> item = new KeyValuePair<string, Type>(ColumnName, _GetType(DataType.String));
            columns.Add(item);
        }
        /// <summary>
        /// 資料欄位新增
        /// </summary>
        /// <param name="ColumnName">欄位名稱(列舉型態，會自動轉換字串)</param>
        public void Add(Enum ColumnName)
        {
            // The enum member's name becomes the column name.
            columns.Add(new KeyValuePair<string, Type>(ColumnName.ToString(), _GetType(DataType.String)));
        }

        /// <summary>
        /// 資料欄位新增
        /// </summary>
        /// <param name="ColumnName">欄位名稱</param>
        /// <param name="dType">欄位類型</param>
        public void Add(string ColumnName, DataType dType)
        {
            columns.Add(new KeyValuePair<string, Type>(ColumnName, _GetType(dType)));
        }

        /// <summary>
        /// 資料欄位新增
        /// </summary>
        /// <param name="ColumnName">欄位名稱(列舉型態，會自動轉換字串)</param>
        /// <param name="dType">欄位類型</param>
        public void Add(Enum ColumnName, DataType dType)
        {
            columns.Add(new KeyValuePair<string, Type>(ColumnName.ToString(), _GetType(dType)));
        }

        /// <summary>
        /// 取得欄位設定列表
        /// </summary>
        public KeyValuePair<string, Type>[] GetColumnNameList()
        {
            // Returns a copy, so changing the array does not change the list.
            return columns.ToArray();
        }
    }

    /// <summary>
    /// Text values written into the "mode" URL parameter for each ExecuteMode.
    /// </summary>
    internal class ExecModes
    {
        public const string Add = "add";
        public const string Edit = "edit";
        public const string Delete = "delete";
        public const string View = "view";
        public const string Search = "search";
        public const string List = "list";
        public const string History = "history";
        public const string Define1 = "define1";
        public const string Define2 = "define2";
        public const string Define3 = "define3";
        public const string Define4 = "define4";
        public const string Define5 = "define5";
        public const string Define6 = "define6";
        public const string Define7 = "define7";
        public const string Define8 = "define8";

        /// <summary>
        /// Modes without a case, including Nothing, return an empty string, which WebParam then
        /// does not add.
        /// </summary>
        public static string GetExecModeString(ExecuteMode mode)
        {
            string _val = string.Empty;
            switch (mode)
            {
                case ExecuteMode.Add:
                    _val = Add;
                    break;
                case ExecuteMode.Edit:
                    _val = Edit;
                    break;
                case ExecuteMode.Delete:
                    _val = Delete;
                    break;
                case ExecuteMode.View:
                    _val = View;
                    break;
                case ExecuteMode.Search:
                    _val = Search;
                    break;
                case ExecuteMode.List:
                    _val = List;
                    break;
                case ExecuteMode.History:
                    _val = History;
                    break;
                case ExecuteMode.Define1:
                    _val = Define1;
                    break;
                case ExecuteMode.Define2:
                    _val = Define2;
                    break;
                case ExecuteMode.Define3:
                    _val = Define3;
                    break;
                case ExecuteMode.Define4:
                    _val = Define4;
                    break;
                case ExecuteMode.Define5:
                    _val = Define5;
                    break;
                case ExecuteMode.Define6:
                    _val = Define6;
                    break;
                case ExecuteMode.Define7:
                    _val = Define7;
                    break;
                case ExecuteMode.Define8:
                    _val = Define8;
                    break;
                default:
                    break;
            }
            return _val;
        }
    }
}
