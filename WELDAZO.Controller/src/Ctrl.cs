using System.Web.UI.WebControls;
using System.Web.UI;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 控件赋值和获取值
    /// </summary>
    /// <remarks>
    /// <para>最后更新日期：2010-09-19</para>
    /// </remarks>
    public class Ctrl
    {
        /// <summary>
        /// 某控件赋值
        /// </summary>
        /// <param name="ctrl">ListBox / TextBox / HiddenField / CheckBox / RadioButton / Label control</param>
        /// <param name="value"></param>
        /// <remarks>
        /// <para>最后更新日期：2010-09-19</para>
        /// <para>设置 ctrl 的值</para>
        /// </remarks>
        public static void Val(Control ctrl, string value)
        {
            // The parameter is passed by reference, so the callee could reassign it, but that
            // change does not reach the caller's variable.
            CtrlWebControl.SetVal(ref ctrl, value);
        }
        /// <summary>
        /// 为某控件查找子控件赋值
        /// </summary>
        /// <param name="ctrl">ListBox / TextBox / HiddenField / CheckBox / RadioButton / Label control</param>
        /// <param name="FindControlID">要设置值的控件 ID</param>
        /// <param name="value">值</param>
        /// <remarks>
        /// <para>最后更新日期：2010-09-19</para>
        /// <para>在 ctrl 控件下查找 FindControlID 所指示的子控件，并将 value 赋给它</para>
        /// </remarks>
        public static void ValByID(Control ctrl, string FindControlID, string value)
        {
            // The child control is looked up under ctrl by FindControlID before the value is set.
            CtrlWebControl.SetVal(ctrl, FindControlID, value);
        }


        /// <summary>
        /// 为某下拉框控件设置选定值
        /// </summary>
        /// <param name="value"></param>
        public static void SelectedValue(Control ctrl, string value, bool AutoAdd)
        {
            // AutoAdd is passed through to SetSelectedValue, which decides what happens when the
            // value is not among the list items.
            CtrlWebControl.ListItemCtrl.SetSelectedValue(ref ctrl, value, AutoAdd);
        }
        /// <summary>
        /// 获取某控件值
        /// </summary>
        /// <param name="ctrl">ListBox / TextBox / HiddenField / CheckBox / RadioButton / Label control</param>
        /// <remarks>
        /// <para>最后更新日期：2010-09-19</para>
        /// <para>返回 ctrl 的值</para>
        /// </remarks>
        public static string Val(Control ctrl)
        {
            return CtrlWebControl.GetVal(ref ctrl);
        }
        /// <summary>
        /// 获取某控件值
        /// </summary>
        /// <param name="ctrl">ListBox / TextBox / HiddenField / CheckBox / RadioButton / Label control</param>
        /// <param name="FindControlID">要获取值的控件 ID</param>
        /// <remarks>
        /// <para>最后更新日期：2010-09-19</para>
        /// <para>在 ctrl 控件下查找 FindControlID 所指示的子控件，并将它的值返回</para>
        /// </remarks>
        public static string ValByID(Control ctrl, string FindControlID)
        {
            // The value is read from the child found under ctrl by FindControlID.
            return CtrlWebControl.GetVal(ctrl, FindControlID);
        }
        
    }
}
