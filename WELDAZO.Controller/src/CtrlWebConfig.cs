/*
 * Reads settings from the application's configuration: an appSettings value looked up by key
 * regardless of case, and database connection strings picked as a default, by name, by index, or
 * all as name/value pairs. Each method reads ConfigurationManager or WebConfigurationManager
 * afresh on every call, and the class keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.Configuration;
namespace WELDAZO.Controller
{
    public class CtrlWebConfig
    {
        #region AppSetting相關資訊
        public static string GetAppSetting(string key)
        {
            NameValueCollection nvc = ConfigurationManager.AppSettings;
            foreach (string k in nvc.Keys)
            {
                // Compares with the current culture ignoring case, so "DbTimeout" finds a stored
                // "dbtimeout"; the first matching key wins.
                if (k.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                    return nvc[k];
            }
            // A missing key yields an empty string, which callers cannot tell apart from a key set
            // to an empty value.
            return string.Empty;
        }
        #endregion AppSetting相關資訊

        #region ConnectionString相關資訊
        public static string GetConnectionString()
        {
            ConnectionStringSettingsCollection css = WebConfigurationManager.ConnectionStrings;
            if (css.Count <= 0)
                throw new Exception("找不到 Web.config 資料庫連線字串設定。");
            foreach (ConnectionStringSettings css1 in WebConfigurationManager.ConnectionStrings)
            {
                // The default is the first entry in collection order that is not named
                // LocalSqlServer; if every entry has that name, the loop ends and the exception
                // below is thrown.
                if (css1.Name != "LocalSqlServer")
                {
                    return css1.ConnectionString;
                }
            }
            throw new Exception("找不到預設的資料庫連線字串設定。");
        }
        /// <param name="name">指定連接字串名稱。</param>
        public static string GetConnectionString(string name)
        {
            if (WebConfigurationManager.ConnectionStrings[name] != null)
                return WebConfigurationManager.ConnectionStrings[name].ConnectionString;
            throw new Exception("找不到名稱為「" + name + "」的資料庫連線字串。");
        }

        /// <param name="index">指定連線字串的索引位置。</param>
        public static string GetConnectionString(int index)
        {
            if (WebConfigurationManager.ConnectionStrings[index] != null)
                return WebConfigurationManager.ConnectionStrings[index].ConnectionString;
            throw new Exception("找不到索引位置 " + index + " 的資料庫連線字串。");
        }

        /// <summary>
        /// Unlike the parameterless overload, this includes LocalSqlServer; with no entries it
        /// returns an empty array.
        /// </summary>
        public static KeyValuePair<string, string>[] GetConnectionStrings()
        {
            List<KeyValuePair<string, string>> ConnectStrings = new List<KeyValuePair<string, string>>();
            ConnectionStringSettingsCollection css = WebConfigurationManager.ConnectionStrings;
            if (css.Count > 0)
            {
                foreach (ConnectionStringSettings css1 in WebConfigurationManager.ConnectionStrings)
                {
                    ConnectStrings.Add(new KeyValuePair<string, string>(css1.Name, css1.ConnectionString));
                }
            }
            return ConnectStrings.ToArray();
        }
        #endregion ConnectionString相關資訊
    }
}
