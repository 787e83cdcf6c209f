/*
 * Reads a named request value, looking first in the plain request collections and then in the
 * decrypted pairs carried by the encrypted query parameter that WebParam.ToString writes.
 */
using System;
using System.Web;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 取得使用者傳遞的參數值
    /// </summary>
    public class GetX
    {
        public static GetXRequest Val
        {
            get
            {
                // Each access returns a new object, which holds no state.
                return new GetXRequest();
            }
        }
    }

    /// <summary>
    /// 使用者參數傳遞類別
    /// </summary>
    public class GetXRequest
    {
        public GetXRequest()
        {

        }
        /// <summary>
        /// 透過參數名稱取得參數值(先找出使用者以普通Http方式傳遞的參數，如果不存在，則檢查使用者以加密方式傳遞的參數)
        /// </summary>
        /// <param name="key">參數名稱</param>
        /// <returns>參數值</returns>
        public string this[string key]
        {
            get
            {
                // Request[key] searches the query string, form, cookies and server variables. An
                // empty value counts as found.
                if (HttpContext.Current.Request[key]!=null)
                    return HttpContext.Current.Request[key];

                // Decryption runs only when the plain lookup fails, and it runs again on every
                // such access.
                System.Collections.Specialized.NameValueCollection QueryStrCol= CtrlPage.ParseDecryptedQueryString(HttpContext.Current.Request.QueryString[CtrlPage.EncryptCodeWebParamName]); 

                for (int i = 0; i < QueryStrCol.Count; i++)
                {
                    // The first key that compares equal wins. CompareTo is case-sensitive.
                    if (QueryStrCol.Keys[i].CompareTo(key) == 0)
                        return QueryStrCol.Get(i);
                }

                return string.Empty;
            }
        }
    }
}
