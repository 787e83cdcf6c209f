/*
 * Saves the absolute URL of the current request in one shared cookie and reads it back on a later
 * request. Remember URL-encodes the address and stores it under a key made from the request's path
 * segments plus this control's ID. It updates the incoming cookie, or creates the cookie when none
 * was sent. BackUrl looks up the same key and URL-decodes the value, returning an empty string
 * when the cookie or the key is missing. Because the key includes the path, the same control ID on
 * different pages keeps separate entries.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WELDAZO.Controller;

namespace WELDAZO.ServerControl
{
    /// <summary>
    /// 網站回首頁管理
    /// </summary>
    [DefaultProperty("Url")]
    [ToolboxData("<{0}:BackUrlManager ID=BackUrlManager runat=server />")]
    public class BackUrlManager : Control
    {
        /// <summary>
        /// Name of the one cookie that holds every remembered URL; each page-and-control pair is a
        /// separate value inside it.
        /// </summary>
        private string CookieName = "B8U2MG";

        private string CurrentBackUrlCookieName
        {
            get
            {
                StringOf sof = new StringOf("+");

                foreach (string segment in HttpContext.Current.Request.Url.Segments)
                {
                    // Uri.Segments starts with the root "/", so for /a/b.aspx only "a/" and
                    // "b.aspx" go into the key.
                    if (segment == "/") continue;
                    sof.Add(HttpUtility.UrlEncode(segment));
                }
                // The control ID is part of the key, so two instances on one page remember
                // separate URLs.
                sof.Add(HttpUtility.UrlEncode(ID));

                return sof.ToStringOf();
            }
        }

        public string BackUrl
        {
            get 
            {
                HttpCookie cookie = HttpContext.Current.Request.Cookies[CookieName];

                if (cookie != null)
                {
                    string url = cookie[CurrentBackUrlCookieName];
                    if (url != null)
                    {
                        // Reverses the UrlEncode applied in Remember.
                        return HttpContext.Current.Server.UrlDecode(url);
                    }
                }
                // Returned both when the cookie is absent and when it has no value for this page
                // and control.
                return string.Empty; 
            }
        }

        public void Remember()
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[CookieName];

            if (cookie != null)
            {
                // The URL is encoded before it is stored, in both branches, so its query string
                // comes back whole.
                cookie[CurrentBackUrlCookieName] = HttpContext.Current.Server.UrlEncode(HttpContext.Current.Request.Url.AbsoluteUri);
                // The request cookie still carries values stored by other pages, so sending it
                // back keeps them alongside the updated entry.
                HttpContext.Current.Response.SetCookie(cookie);
            }
            else
            {
                // First use: a new cookie that holds only this page's key.
                cookie = new HttpCookie(CookieName);
                cookie.Values[CurrentBackUrlCookieName] = HttpContext.Current.Server.UrlEncode(HttpContext.Current.Request.Url.AbsoluteUri);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }

        /// <summary>
        /// Hides the member from IntelliSense only; behaviour is the base class's.
        /// </summary>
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

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
