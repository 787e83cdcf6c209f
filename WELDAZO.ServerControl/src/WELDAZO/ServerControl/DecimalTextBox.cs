/*
 * A TextBox whose content is kept as a number rounded to DecimalPoint decimal places. Assigning
 * Text parses the input, substitutes 0 when it isn't a number, rounds it and stores it. Value
 * reads the stored text with commas removed, falls back to DefaultValue and rounds again, and the
 * Text getter returns that Value as a string. Rendering stamps the DecimalBox class and a
 * DecimalPoint attribute on the input.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WELDAZO.ServerControl
{
    [ToolboxData("<{0}:DecimalTextBox ID=DecimalTextBox runat=server DecimalPoint=0></{0}:DecimalTextBox>")]
    [System.ComponentModel.DefaultProperty("Text")]
    [System.ComponentModel.Description("金額輸入控制項，提供可包含千位符號及小數點的控制項。注：使用此控制項須載入相關的 JavaScript 及 Css。")]
    public class DecimalTextBox : TextBox
    {
        private int _decimalpoint = 0;
        private double _defaultvalue = 0;

        public int DecimalPoint
        {
            get
            {
                return _decimalpoint;
            }
            set
            {
                _decimalpoint = value;
            }
        }
        public double DefaultValue
        {
            get
            {
                return _defaultvalue;
            }
            set
            {
                _defaultvalue = value;
            }
        }

        /// <summary>
        /// Runs on every render, so any CssClass set earlier is replaced with DecimalBox.
        /// </summary>
        public override void RenderControl(HtmlTextWriter writer)
        {
            base.CssClass = "DecimalBox";
            this.Attributes.Add("DecimalPoint", this.DecimalPoint.ToString());
            base.RenderControl(writer);
        }
        [System.ComponentModel.Description("數字或金額格式，須引用 jQuery 套件")]
        public new string Text
        {
            get
            {
                return this.Value.ToString();
            }
            set
            {
                double _val;
                // Unparsable input stores 0, not DefaultValue; with DecimalPoint 2, '3.14159' is
                // stored as 3.14.
                if( !double.TryParse( value, out _val ) )
                    _val = 0;

                base.Text = Math.Round(_val, this.DecimalPoint).ToString();
            }
        }
        public double Value
        {
            get
            {
                double _val;
                // Text that does not parse, once its thousands separators are dropped, gives
                // DefaultValue.
                if (!double.TryParse(base.Text.Replace(",", string.Empty), out _val))
                    _val = this.DefaultValue;

                return Math.Round(_val, this.DecimalPoint);
            }
        }
    }
}
