/*
 * Holds the settings for an alert message: its text, a redirect URL with a title, and a countdown
 * in seconds. The class is marked Serializable, and its setters reject invalid values rather than
 * throwing.
 */
using System;

namespace WELDAZO.Controller
{
    [Serializable]
    public class MsgBoxSetting
    {
        private string _URL = string.Empty;
        /// <summary>
        /// 設定Alert Message發佈時導向的URL地址。
        /// </summary>
        public string URL
        {
            get { return _URL; }
            set
            {
                // A null assignment is ignored and the previous value kept, so the string
                // properties never return null; they start as empty strings.
                if (!(value is null))
                {
                    _URL = value;
                }
            }
        }

        private string _URLTitle = string.Empty;
        /// <summary>
        /// 設定Alert Message發佈時導向的URL地址之標題說明。
        /// </summary>
        public string URLTitle
        {
            get { return _URLTitle; }
            set
            {
                if (!(value is null))
                {
                    _URLTitle = value;
                }
            }
        }

        private string _Message = string.Empty;
        /// <summary>
        /// 設定Alert Message發佈時的訊息內文。
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set
            {
                if (!(value is null))
                {
                    _Message = value;
                }
            }
        }

        private short _Countdown = 0;
        /// <summary>
        /// 設定Alert Message發佈時，倒數秒數。
        /// </summary>
        public short Countdown
        {
            get { return _Countdown; }
            set
            {
                // Negative values are ignored: setting -5 after 10 leaves 10, and on a new
                // instance leaves 0.
                if (value >= 0)
                {
                    _Countdown = value;
                }
            }
        }
    }
}
