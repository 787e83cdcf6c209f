/*
 * Stores and fetches objects in the ASP.NET application cache of the current request, so every
 * method needs HttpContext.Current to be set. Items added through SetVal expire at a fixed time
 * after insertion (ten minutes unless given), and reads do not extend that time.
 */
using System;
using System.Web;
using System.Web.Caching;

namespace WELDAZO.Controller
{
    public class CtrlCache
    {
        /// <summary>
        /// Returns null both for a missing key and for an item that expired or was evicted.
        /// </summary>
        public static object GetVal(string CacheKey)
        {
            if (HttpContext.Current.Cache[CacheKey] != null)
            {
                return HttpContext.Current.Cache[CacheKey];
            }
            else
            {
                return null;
            }
        }
        public static void SetVal(string cachekey, object obj)
        {
            HttpContext.Current.Cache.Insert(cachekey, obj, null, System.DateTime.Now.AddMinutes(10), System.Web.Caching.Cache.NoSlidingExpiration);
        }
        /// <summary>
        /// Insert replaces any item under the same key; with expires 30 the item goes 30 minutes
        /// after this call, however often it is read.
        /// </summary>
        public static void SetVal(string cachekey, object obj, int expires)
        {
            HttpContext.Current.Cache.Insert(cachekey, obj, null, System.DateTime.Now.AddMinutes(expires), System.Web.Caching.Cache.NoSlidingExpiration);
        }
        public static void SetVal(string cachekey, object obj, int expires, System.Web.Caching.CacheItemPriority priority)
        {
            HttpContext.Current.Cache.Insert(cachekey, obj, null, System.DateTime.Now.AddMinutes(expires), System.Web.Caching.Cache.NoSlidingExpiration, priority, null);
        }
        public static void Remove(string CacheKey)
        {
            if (HttpContext.Current.Cache[CacheKey] != null)
            {
                HttpContext.Current.Cache.Remove(CacheKey);
            }
        }
        public static void Clear()
        {
            if (HttpContext.Current.Cache.Count > 0)
            {
                foreach (System.Collections.DictionaryEntry kvp in HttpContext.Current.Cache)
                {
                    Remove(kvp.Key.ToString());
                }
            }
        }
    }
}
