/*
 * A text box for dates that converts between Gregorian dates and Republic of China (民國) years and
 * draws a calendar icon beside the input. Setting Text rewrites a recognised date as (year -
 * 1911)/month/day when the DateCulture app setting is zh-TW. Reading Text passes the stored text
 * through ToolsFun.WebDateFun.StrToDate. TextOfZh and IsDate both parse that getter's result, so
 * their answers depend on what StrToDate returns. Render wraps the input and icon in a span, and
 * RenderBeginTag copies this class's tooltip onto the base before the tag is written.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

using WELDAZO.Controller;

namespace WELDAZO.ServerControl
{
    /// <summary>
    /// 日期文字輸入控制項，提供可使用滑鼠點選及輸入民國及西元日期格式的控制項。
    /// </summary>
    [ToolboxData("<{0}:DatePickerTextBox ID=DatePickerTextBox runat=server></{0}:DatePickerTextBox>")]
    [DefaultProperty("Text")]
    [Description("日期文字輸入控制項，提供可使用滑鼠點選及輸入民國及西元日期格式的控制項。")]
    public class DatePickerTextBox : TextBox
    {
        private string _tooltip = "請輸入日期 (可包含民國日期格式或西元日期格式) 或可用日期選擇器選擇。";
        /// <summary>
        /// 日期文字
        /// </summary>
        [Description("日期文字")]
        public new string Text
        {
            set
            {
                string dt = value;
                // The comparison is upper-cased, so any casing of zh-TW matches; with any other
                // culture the value is stored exactly as given.
                if (CtrlWebConfig.GetAppSetting("DateCulture").ToUpper() == "ZH-TW")
                {
                    if (Microsoft.VisualBasic.Information.IsDate(dt))
                    {
                        DateTime d = DateTime.Parse(dt);
                        // A Gregorian year Y becomes Y - 1911, so year 2000 gives 89; month and
                        // day are written without zero padding.
                        dt = string.Format("{0}/{1}/{2}", d.Year - 1911, d.Month, d.Day);
                    }
                }
                base.Text = dt;
            }
            get
            {
                // Null or empty stored text gives an empty string without calling StrToDate;
                // otherwise the text is passed to StrToDate with 0 as the second argument.
                if (base.Text != null)
                    if (base.Text.Length > 0)
                        return ToolsFun.WebDateFun.StrToDate(base.Text, 0);
                return string.Empty;
            }
        }
        /// <summary>
        /// 中文日期文字
        /// </summary>
        [Description("中文日期文字")]
        public string TextOfZh
        {
            get
            {
                try
                {
                    // Any failure, in parsing or in formatting, is caught and turned into an empty
                    // string.
                    return CtrlDateTime.GetString(DateTime.Parse(Text), DateTimeFormat.中文年月日);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 檢查日期格式是否正確
        /// </summary>
        public bool IsDate
        {
            get
            {
                try
                {
                    // True only when DateTime.Parse, using the current culture, accepts the value
                    // the Text getter returns.
                    DateTime.Parse(Text);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 鼠標移動到控制產生的說明
        /// </summary>
        public new string ToolTip
        {
            // Hides the base ToolTip; this value reaches the rendered tag only because
            // RenderBeginTag copies it into base.ToolTip.
            get { return _tooltip; }
            set { _tooltip = value; }
        }
        /// <summary>
        /// 輸出控制項的 HTML, 但之前必須使用 CreateChildControls 方法來建立子控制項。
        /// </summary>
        /// <param name="writer">要寫出的 HTML Writer。</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // URL of the calendar image, served as an embedded resource from the assembly that
            // defines this control's type.
            string src = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "TM.ServerControl.TM.Style.DatePickerTextBox.images.calendar.png");

            this.Attributes.Add("datepicker", "datepicker");

            // One span holds both the input and the icon.
            writer.Write("<span class='datepicker-wrap'>");
            base.Render(writer);
            writer.Write(@"<img class=""datepicker-caller"" src=""" + src + @""" />");
            writer.Write("</span>");
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Must run before base.RenderBeginTag, which writes the title attribute from
            // base.ToolTip.
            base.ToolTip = ToolTip;
            base.RenderBeginTag(writer);
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            base.RenderEndTag(writer);
        }
        
    }
}
