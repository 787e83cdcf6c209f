using System.Collections.Generic;
using System.Web;

namespace WELDAZO.Controller
{
    /// <summary>
    /// Application 控制類別
    /// </summary>
    public class CtrlApplication
    {
        /// <summary>
        /// 設定值
        /// </summary>
        /// <param name="key">關鍵字</param>
        /// <param name="val">值</param>
        public static void SetVal(string key, object val)
        {
            // Set replaces an existing entry or adds a new one; the value is shared by every
            // request of the application.
            HttpContext.Current.Application.Set(key, val);
        }
        /// <summary>
        /// 透過關鍵字取得值
        /// </summary>
        /// <param name="key">關鍵字</param>
        /// <returns>值</returns>
        public static object GetVal(string key)
        {
            // Returns null when the key is not present.
            return HttpContext.Current.Application.Get(key);
        }
        /// <summary>
        /// 移除指定Application
        /// </summary>
        /// <param name="key">關鍵字</param>
        public static void Remove(string key)
        {
            // A key holding null is treated as absent and left in place.
            if (HttpContext.Current.Application.Get(key) != null)
            {
                HttpContext.Current.Application.Remove(key);
            }
        }
        /// <summary>
        /// 清空所有Application
        /// </summary>
        public static void Clear()
        {
            // Clearing removes every application-wide value for all users, not just the caller's.
            if (HttpContext.Current.Application.Count > 0)
            {
                HttpContext.Current.Application.Clear();
            }
        }
    }
}
