/*
 * Static wrappers over HttpContext.Current.Session, so each member needs a current request that
 * has session state. A missing key reads as null from GetVal or as an empty string from GetText.
 */
using System.Collections.Generic;
using System.Web;

namespace WELDAZO.Controller
{
    /// <summary>
    /// Session控制類別
    /// </summary>
    public class CtrlSession
    {
        /// <summary>
        /// Session 存活時間
        /// </summary>
        public static int Timeout
        {
            get
            {
                // HttpSessionState.Timeout is in minutes and applies to the current user's
                // session.
                return HttpContext.Current.Session.Timeout;
            }
            set
            {
                HttpContext.Current.Session.Timeout = value;
            }
        }
        /// <summary>
        /// 設定Session值
        /// </summary>
        /// <param name="key">關鍵字</param>
        /// <param name="val">值</param>
        public static void SetVal(string key, object val)
        {
            HttpContext.Current.Session[key] = val;
        }
        /// <summary>
        /// 透過Session 關鍵字取得值
        /// </summary>
        /// <param name="key">關鍵字</param>
        /// <returns>值</returns>
        public static object GetVal(string key)
        {
            // A missing key and a stored null both return null.
            if (HttpContext.Current.Session[key] != null)
                return HttpContext.Current.Session[key];
            else
                return null;
        }
        /// <summary>
        /// 透過Session 關鍵字取得值(文字型態)
        /// </summary>
        /// <param name="key">關鍵字</param>
        /// <returns>值</returns>
        public static string GetText(string key)
        {
            // Returns the stored object's ToString, or an empty string when the key is absent or
            // null.
            if (HttpContext.Current.Session[key] != null)
                return HttpContext.Current.Session[key].ToString();
            else
                return string.Empty;
        }
        /// <summary>
        /// 移除指定的Session
        /// </summary>
        /// <param name="key">關鍵字</param>
        public static void Remove(string key)
        {
            // Removes the key only when its value is non-null, so a key holding null stays.
            if (HttpContext.Current.Session[key] != null)
            {
                HttpContext.Current.Session.Remove(key);
            }
        }
        /// <summary>
        /// 清空Session
        /// </summary>
        public static void Clear()
        {
            if (HttpContext.Current.Session.Count > 0)
            {
                // The keys are copied first, because removing entries while enumerating
                // Session.Keys would change the collection mid-loop. Each key then goes through
                // Remove, so a key whose value is null is kept.
                List<string> keys = new List<string>();
                foreach (string key in HttpContext.Current.Session.Keys)
                {
                    keys.Add(key);
                }
                keys.ForEach(Remove);
            }
        }
    }
}
