/*
 * Static helpers for ASP.NET Web Forms controls: they read, write and reset control values, and
 * they move data between DataTables and data-bound controls. Most public overloads copy their
 * typed argument into a Control variable and pass it to one private dispatcher (_SetVal, _GetVal,
 * _Initial or _SetDataSourceAndBind), which picks a branch by runtime type. An unsupported type is
 * therefore ignored, or read as an empty string. FormViewCtrl, GridCtrl and RepeaterCtrl build a
 * DataTable by calling GetVal for each control ID in a ComparisonTable, one row per bound item.
 * ListItemCtrl fills list controls and selects values, and _SetVal routes every list control
 * through it. No state is kept between calls; the ID-only overloads look controls up on the Page
 * taken from CtrlPage.Current.Handler.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic;

namespace WELDAZO.Controller
{
    /// <summary>
    /// Has only static members and nested helper classes, so it is never instantiated. Because most
    /// parameters are declared ref, callers must pass an assignable variable, not a property or an
    /// expression.
    /// </summary>
    public class CtrlWebControl
    {
        #region {_SetDataSourceAndBind}
        /// <summary>
        /// Shared binder behind every nested SetDataSourceAndBind overload. A DataTable is first
        /// replaced by the table that CtrlDataTable.GetSafeDataTableAvoidXSS returns; any other
        /// kind of source is bound exactly as given. Only DataGrid, GridView, Repeater and FormView
        /// are bound. Any other control gets no data and raises no error.
        /// </summary>
        static private void _SetDataSourceAndBind(ref Control ContainerCtrl, object DataSource)
        {
            try
            {
                if (DataSource is DataTable)
                {
                    // The table is copied into a typed local because the helper takes it by ref,
                    // and a ref argument must be a variable of exactly DataTable type.
                    DataTable dt = (DataTable)DataSource;
                    DataSource = CtrlDataTable.GetSafeDataTableAvoidXSS(ref dt);
                }

                // Every branch assigns DataSource before calling DataBind, because DataBind reads
                // whatever source is set at the moment it runs.
                if (ContainerCtrl is DataGrid)
                {
                    DataGrid Grid = (DataGrid)ContainerCtrl;
                    Grid.DataSource = DataSource;
                    Grid.DataBind();
                }
                else if (ContainerCtrl is GridView)
                {
                    GridView Grid2 = (GridView)ContainerCtrl;
                    Grid2.DataSource = DataSource;
                    Grid2.DataBind();
                }
                else if (ContainerCtrl is Repeater)
                {
                    Repeater rpt = (Repeater)ContainerCtrl;
                    rpt.DataSource = DataSource;
                    rpt.DataBind();
                }
                else if (ContainerCtrl is FormView)
                {
                    FormView fv = (FormView)ContainerCtrl;
                    fv.DataSource = DataSource;
                    fv.DataBind();
                }
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace intact; this
                // catch adds no handling of its own.
                throw;
            }

        }
        #endregion

        #region {SetAttrToCtrl}
        /// <summary>
        /// 加入元件 html 屬性
        /// </summary>
        /// <param name="Ctrl">Web UI Control</param>
        /// <param name="key">參數名</param>
        /// <param name="val">值</param>
        static public void SetAttr(ref WebControl Ctrl, string key, string val)
        {
            // Each entry in Attributes is rendered as name="value" on the control's tag. The key
            // is used as given, with no checking.
            Ctrl.Attributes.Add(key, val);
        }
        /// <summary>
        /// HtmlControl version. For these controls, properties such as class live in this same
        /// collection, which is why SetCss for HtmlControl writes here.
        /// </summary>
        static public void SetAttr(ref HtmlControl Ctrl, string key, string val)
        {
            Ctrl.Attributes.Add(key, val);
        }
        #endregion

        #region  {GetAttrToCtrl}
        /// <summary>
        /// 取得 html 參數
        /// </summary>
        /// <param name="Ctrl">Web UI Control</param>
        /// <param name="key">參數名</param>
        /// <returns>參數值</returns>
        static public string GetAttr(ref WebControl Ctrl, string key)
        {
            // The collection returns null for a missing key. That is mapped to string.Empty so
            // callers can compare the result without a null check.
            string rs = Ctrl.Attributes[key];
            if (rs != null)
                return rs;
            else
                return string.Empty;
        }
        #endregion

        #region {RemoveAttr}
        /// <summary>
        /// 移除 Web 控制項中的指定 html 屬性
        /// </summary>
        /// <param name="Ctrl"> Web 控制項物件</param>
        /// <param name="key">指定移除的屬性名</param>
        static public void RemoveAttr(ref WebControl Ctrl, string key)
        {
            Ctrl.Attributes.Remove(key);
        }
        static public void RemoveAttr(ref HtmlControl Ctrl, string key)
        {
            Ctrl.Attributes.Remove(key);
        }
        #endregion

        #region {_GetAttr}
        /// <summary>
        /// HtmlControl counterpart of GetAttr; it likewise returns string.Empty when the attribute
        /// is absent.
        /// </summary>
        static public string GetAttr(ref HtmlControl Ctrl, string key)
        {
            string rs = Ctrl.Attributes[key];
            if (rs != null)
                return rs;
            else
                return string.Empty;
        }
        #endregion

        #region {_SetCss}
        /// <summary>
        /// 指定 Web Control 的 css 樣式
        /// </summary>
        /// <param name="Ctrl"> Web 控制項物件</param>
        /// <param name="CssClass">css 樣式</param>
        static public void SetCss(ref WebControl Ctrl, string CssClass)
        {
            // Replaces the whole class list instead of appending to it, so pass every class the
            // control needs in one string.
            Ctrl.CssClass = CssClass;
        }
        static public void SetCss(ref HtmlControl Ctrl, string CssClass)
        {
            // For HtmlControl the class is stored as a plain attribute, replacing any earlier
            // class value.
            Ctrl.Attributes.Add("class", CssClass);
        }
        #endregion

        #region {GetCss}
        /// <summary>
        /// 取得 Web Control 的 css 樣式
        /// </summary>
        /// <param name="Ctrl"> Web 控制項物件</param>
        /// <returns>css 樣式 </returns>
        static public string GetCss(ref WebControl Ctrl)
        {
            return Ctrl.CssClass;
        }
        static public string GetCss(ref HtmlControl Ctrl)
        {
            // Unlike GetAttr, this returns null rather than string.Empty when no class attribute
            // has been set.
            return Ctrl.Attributes["class"];
        }
        #endregion

        #region {GetControl}
        /// <summary>
        /// FindControl searches only the naming container of WebCtrlContainer. An ID inside a
        /// nested naming container, such as a grid row or a user control, is not found, and a miss
        /// returns null.
        /// </summary>
        static public Control GetControl(Control WebCtrlContainer, string SearchCtrlId)
        {
            return WebCtrlContainer.FindControl(SearchCtrlId);
        }
        #endregion

        #region { GetHTML }
        /// <summary>
        /// Runs the control's normal render step against an in-memory writer and returns the markup
        /// written, without sending anything to the response.
        /// </summary>
        static public string GetHTML(ref Control ctrl)
        {
            StringWriter sw = new StringWriter();
            HtmlTextWriter tw = new HtmlTextWriter(sw);
            try
            {
                ctrl.RenderControl(tw);
                // The string is taken here, before the finally block closes and disposes both
                // writers.
                return sw.ToString();
            }
            catch
            {
                throw;
            }
            finally
            {
                // The HtmlTextWriter wraps the StringWriter, so both are closed and disposed
                // whether rendering succeeds or throws.
                tw.Close();
                sw.Close();
                tw.Dispose();
                sw.Dispose();
            }
        }
        #endregion

        #region {_SetVal}
        /// <summary>
        /// Central writer for every SetVal overload. It checks types in the order shown and runs
        /// only the first branch that matches. A null or unsupported control matches nothing and is
        /// left alone, so an ID-based SetVal whose FindControl missed ends silently.
        /// </summary>
        static private void _SetVal(ref Control Ctrl, object val)
        {
            string datestr;
            if (Ctrl is TextBox)
            {
                // Textbox subclasses are told apart by runtime type name, not by type. A class
                // with any other name, including one derived from DatePickerTextBox, takes the
                // default branch.
                switch (Ctrl.GetType().Name)
                {
                    case "DatePickerTextBox":
                        // Unlike the default branch, a null val throws here, because ToString is
                        // called on it directly.
                        datestr = val.ToString();
                        // The text is converted only when the DateCulture setting, upper-cased,
                        // equals ZH-TW and the text parses as a date; otherwise the box receives
                        // val's text unchanged.
                        if (CtrlWebConfig.GetAppSetting("DateCulture").ToUpper() == "ZH-TW")
                        {
                            if (Information.IsDate(datestr))
                            {
                                DateTime setDate = DateTime.Parse(datestr);
                                // The year is reduced by 1911, and month and day are not
                                // zero-padded. For example, 2021-03-05 becomes "110/3/5".
                                datestr = String.Format("{0}/{1}/{2}", setDate.Year - 1911, setDate.Month, setDate.Day);
                            }
                        }
                        ((TextBox)Ctrl).Text = datestr;
                        break;
                    default:
                        ((TextBox)Ctrl).Text = Convert.ToString(val);
                        break;
                }
            }
            else if (Ctrl is Label)
            {
                ((Label)Ctrl).Text = Convert.ToString(val);
            }
            else if (Ctrl is Literal)
            {
                ((Literal)Ctrl).Text = Convert.ToString(val);
            }
            else if (Ctrl is LinkButton)
            {
                ((LinkButton)Ctrl).Text = Convert.ToString(val);
            }
            else if (Ctrl is Button)
            {
                ((Button)Ctrl).Text = Convert.ToString(val);
            }
            else if (Ctrl is CheckBox)
            {
                bool ck;
                // TryParse accepts "true" or "false" in any letter case and leaves ck false when
                // it fails. After that, only "1" (after trimming) counts as true; "0", "Y" or ""
                // leave the box unchecked. RadioButton derives from CheckBox, so radio buttons
                // also take this branch.
                if (!bool.TryParse(val.ToString(), out ck))
                    if (val.ToString().Trim() == "1")
                        ck = true;

                ((CheckBox)Ctrl).Checked = ck;
            }
            else if (Ctrl is ListBox)
            {
                Control tCtrl = Ctrl;
                // This call uses the overload without IfNon, which passes true. A value missing
                // from the list is therefore appended as a new item whose text ends in "*", and
                // that item is selected.
                ListItemCtrl.SetSelectedValue(ref tCtrl, Convert.ToString(val));
            }
            else if (Ctrl is HiddenField)
            {
                ((HiddenField)Ctrl).Value = Convert.ToString(val);
            }
            else if (Ctrl is DropDownList)
            {
                Control tCtrl = Ctrl;
                ListItemCtrl.SetSelectedValue(ref tCtrl, Convert.ToString(val));
            }
            else if (Ctrl is RadioButtonList)
            {
                // RadioButtonList and CheckBoxList take the same path. For a CheckBoxList every
                // box is unchecked first, so only the matching box stays checked.
                Control tCtrl = Ctrl;
                ListItemCtrl.SetSelectedValue(ref tCtrl, Convert.ToString(val));
            }
            else if (Ctrl is CheckBoxList)
            {
                Control tCtrl = Ctrl;
                ListItemCtrl.SetSelectedValue(ref tCtrl, Convert.ToString(val));
            }
        }
        #endregion

        #region {_GetVal}
        /// <summary>
        /// Central reader for every GetVal overload and for the table builders below. It returns
        /// text that _SetVal can take back, such as "true" or "false" for check boxes. A null
        /// control, an unlisted type, or a list with nothing selected all yield string.Empty.
        /// </summary>
        static private string _GetVal(ref Control Ctrl)
        {
            string datestr;

            if (Ctrl is TextBox)
            {
                switch (Ctrl.GetType().Name)
                {
                    case "DatePickerTextBox":
                        // The StrToDate result is returned only if it parses as a date; otherwise
                        // the raw text is returned, so the user's input is never lost.
                        datestr = ToolsFun.WebDateFun.StrToDate(((TextBox)Ctrl).Text, 0);
                        if (Information.IsDate(datestr))
                            return datestr;
                        else
                            return ((TextBox)Ctrl).Text;
                    case "DecimalTextBox":
                         // The text goes through CtrlMath.GetValue and the ToString of its result
                         // is returned, so the string can differ from what the user typed.
                         return CtrlMath.GetValue(((TextBox)Ctrl).Text).ToString();

                    default:
                        return ((TextBox)Ctrl).Text;
                }
            }
            else if (Ctrl is Label)
            {
                return ((Label)Ctrl).Text;
            }
            else if (Ctrl is Literal)
            {
                return ((Literal)Ctrl).Text;
            }
            else if (Ctrl is LinkButton)
            {
                return ((LinkButton)Ctrl).Text;
            }
            else if (Ctrl is Button)
            {
                return ((Button)Ctrl).Text;
            }
            else if (Ctrl is CheckBox)
            {
                // Lower-cased to give "true" or "false"; bool.TryParse in _SetVal accepts both, so
                // a value read here can be written back unchanged.
                return ((CheckBox)Ctrl).Checked.ToString().ToLower();
            }
            else if (Ctrl is ListBox)
            {
                ListBox tCtrl = (ListBox)Ctrl;
                // SelectedIndex is -1 when nothing is selected, and the method then falls through
                // to string.Empty. In a multi-select ListBox, SelectedValue gives only the first
                // selected item.
                if (tCtrl.SelectedIndex > -1)
                    return ((ListBox)Ctrl).SelectedValue;
            }
            else if (Ctrl is DropDownList)
            {
                DropDownList tCtrl = (DropDownList)Ctrl;

                if (tCtrl.SelectedIndex > -1)
                    return ((DropDownList)Ctrl).SelectedValue;
            }
            else if (Ctrl is RadioButtonList)
            {
                RadioButtonList tCtrl = (RadioButtonList)Ctrl;
                if (tCtrl.SelectedIndex > -1)
                    return ((RadioButtonList)Ctrl).SelectedValue;
            }
            else if (Ctrl is CheckBoxList)
            {
                // The first checked item's value, as _SetVal checks one item.
                CheckBoxList tCtrl = (CheckBoxList)Ctrl;
                if (tCtrl.SelectedIndex > -1)
                    return tCtrl.SelectedValue;
            }
            else if (Ctrl is HiddenField)
            {
                return ((HiddenField)Ctrl).Value;
            }
            // Reached by a null control, by any type not listed above, and by list controls with
            // no selection.
            return string.Empty;
        }
        #endregion

        #region {SetVal}
        /// <summary>
        /// The other list paths always add a missing value. Here the caller can pass IfNon false
        /// instead, and a missing value then leaves the list with no item selected.
        /// </summary>
        static public void SetVal(ref DropDownList Ctrl, string val,bool IfNon)
        {
            Control tCtrl = Ctrl;
            ListItemCtrl.SetSelectedValue(ref tCtrl, Convert.ToString(val), IfNon);
        }

        /// <summary>
        /// Each typed overload copies its argument into a Control variable because _SetVal takes
        /// ref Control, and a ref argument must match the declared type exactly.
        /// </summary>
        static public void SetVal(ref TextBox ctrl, string val)
        {
            Control tCtrl = ctrl;
            _SetVal(ref tCtrl, val);
        }

        static public void SetVal(ref Label ctrl, string val)
        {
            Control tCtrl = ctrl;
            _SetVal(ref tCtrl, val);
        }
        static public void SetVal(ref Literal ctrl, string val)
        {
            Control tCtrl = ctrl;
            _SetVal(ref tCtrl, val);
        }
        static public void SetVal(ref LinkButton ctrl, string val)
        {
            Control tCtrl = ctrl;
            _SetVal(ref tCtrl, val);
        }
        static public void SetVal(ref CheckBox ctrl, string val)
        {
            Control tCtrl = ctrl;
            _SetVal(ref tCtrl, val);
        }
        static public void SetVal(ref CheckBox ctrl, bool val)
        {
            Control tCtrl = ctrl;
            // The bool reaches _SetVal boxed as an object. Its ToString gives "True" or "False",
            // which TryParse there reads correctly.
            _SetVal(ref tCtrl, val);
        }
        static public void SetVal(ref ListBox ctrl, string val)
        {
            Control tCtrl = ctrl;
            _SetVal(ref tCtrl, val);
        }
        static public void SetVal(ref HiddenField ctrl, string val)
        {
            Control tCtrl = ctrl;
            _SetVal(ref tCtrl, val);
        }
        /// <summary>
        /// Passes the caller's own variable through by ref; _SetVal only reads it.
        /// </summary>
        static public void SetVal(ref Control Ctrl, string val)
        {
            _SetVal(ref Ctrl, val);
        }
        static public void SetVal(string SearchCtrlId, string val)
        {
            // The current handler is cast to Page, so this throws InvalidCastException when the
            // request is not being served by a Page.
            Page page = (Page)CtrlPage.Current.Handler;

            // Page.FindControl searches only the page's own naming container. A control inside a
            // content placeholder or a data row needs the overload that takes its container. A
            // miss gives null, which _SetVal ignores.
            Control Ctrl = page.FindControl(SearchCtrlId);
            _SetVal(ref Ctrl, val);
        }

        static public void SetVal(ref Control WebCtrlContainer, string SearchCtrlId, string val)
        {
            Control Ctrl = WebCtrlContainer.FindControl(SearchCtrlId);
            _SetVal(ref Ctrl, val);
        }

        /// <summary>
        /// Same as the ref overload, for callers that pass an expression such as a row or this.
        /// </summary>
        static public void SetVal(Control WebCtrlContainer, string SearchCtrlId, string val)
        {
            Control Ctrl = WebCtrlContainer.FindControl(SearchCtrlId);
            _SetVal(ref Ctrl, val);
        }

        #endregion

        #region {GetVal}
        static public string GetVal(ref Control WebCtrl)
        {
            return _GetVal(ref WebCtrl);
        }
        /// <summary>
        /// The typed overloads exist only to accept each control type by ref; every one ends in
        /// _GetVal.
        /// </summary>
        static public string GetVal(ref TextBox WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref Button WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref Label WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref  Ctrl);
        }
        static public string GetVal(ref Literal WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref LinkButton WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref CheckBox WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref HiddenField WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref ListBox WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref DropDownList WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref RadioButtonList WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(ref CheckBoxList WebCtrl)
        {
            Control Ctrl = WebCtrl;
            return _GetVal(ref Ctrl);
        }

        /// <summary>
        /// A missing ID yields null from FindControl, and _GetVal turns that into string.Empty. A
        /// mistyped ID therefore reads as an empty value rather than raising an error.
        /// </summary>
        static public string GetVal(ref Control WebCtrlContainer, string FindControlID)
        {
            Control Ctrl = WebCtrlContainer.FindControl(FindControlID);
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(Control WebCtrlContainer, string FindControlID)
        {
            Control Ctrl = WebCtrlContainer.FindControl(FindControlID);
            return _GetVal(ref Ctrl);
        }
        static public string GetVal(string SearchCtrlId)
        {
            // Same page lookup and Page cast as SetVal(string, string), with the same limits.
            Page page = (Page)CtrlPage.Current.Handler;

            Control Ctrl = page.FindControl(SearchCtrlId);
            return _GetVal(ref Ctrl);
        }

        #endregion

        #region {Initial}

        /// <summary>
        /// Resets controls to an empty state. The checks are separate if statements, not else-if,
        /// so every branch whose type matches runs. For ListBox and DropDownList, Items.Clear
        /// removes all items, not just the selection, so those lists must be refilled before reuse.
        /// </summary>
        static private void _Initial(ref Control ctrl)
        {
            if(ctrl is TextBox)
                ((TextBox)ctrl).Text = "";

            if (ctrl is Label)
                ((Label)ctrl).Text = "";

            if (ctrl is Literal)
                ((Literal)ctrl).Text = "";

            if (ctrl is LinkButton)
                ((LinkButton)ctrl).Text = "";

            if (ctrl is Button)
                ((Button)ctrl).Text = "";

            // RadioButton derives from CheckBox, so radio buttons are unchecked here too.
            if (ctrl is CheckBox)
                ((CheckBox)ctrl).Checked = false;

            // RadioButtonList and CheckBoxList have no branch, so their items and selection are
            // left as they are.
            if (ctrl is ListBox)
                ((ListBox)ctrl).Items.Clear();

            if (ctrl is DropDownList)
                ((DropDownList)ctrl).Items.Clear();

            if (ctrl is HiddenField)
                ((HiddenField)ctrl).Value = "";

            // Recursion goes only through Panel, PlaceHolder and HtmlForm. The children of any
            // other container, such as a user control inside a Panel, are not reset.
            if (ctrl is Panel)
            {

                // The loop changes child controls but never adds or removes them, so walking the
                // live Controls collection is not disturbed.
                foreach (object c in ((Panel)ctrl).Controls)
                {
                    Control ctrl1 = (Control)c;
                    _Initial(ref ctrl1);
                }
            }

            if (ctrl is PlaceHolder)
            {

                foreach (object c in ((PlaceHolder)ctrl).Controls)
                {
                    Control ctrl1 = (Control)c;
                    _Initial(ref ctrl1);
                }
            }

            if (ctrl is HtmlForm)
            {

                foreach (object c in ((HtmlForm)ctrl).Controls)
                {
                    Control ctrl1 = (Control)c;
                    _Initial(ref ctrl1);
                }
            }

        }

        static public void Initial(ref TextBox ctrl)
        {
            Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref Button ctrl)
        {
              Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref Label ctrl)
        {
              Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref Literal ctrl)
        {
              Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref LinkButton ctrl)
        {
              Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref  CheckBox ctrl)
        {
              Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref ListBox ctrl)
        {
             Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref DropDownList ctrl)
        {
            Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref  HiddenField ctrl)
        {
            Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        /// <summary>
        /// The Panel, PlaceHolder and HtmlForm overloads reset a whole subtree through the
        /// recursion in _Initial.
        /// </summary>
        static public void Initial(ref Panel ctrl)
        {
             Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref PlaceHolder ctrl)
        {
             Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        static public void Initial(ref HtmlForm ctrl)
        {
             Control ctrl1 = ctrl;
            _Initial(ref ctrl1);
        }
        #endregion

        #region { FormViewCtrl }
        /// <summary>
        /// Helpers for a FormView: binding through the shared binder, and reading the controls of
        /// its current template back into a one-row DataTable.
        /// </summary>
        public class FormViewCtrl
        {
            #region {_SetDataToDataTable}
            /// <summary>
            /// Builds exactly one row from the FormView's current template. For each
            /// ComparisonTableObject, the control named ControlID is read with GetVal and stored
            /// under ColumnName. A missing control stores string.Empty. An exception, such as an
            /// unknown column or a value the column type cannot take, is swallowed, and that column
            /// keeps the value NewRow gave it.
            /// </summary>
            internal static void _SetDataToDataTable(ref FormView formview, ref DataTable dt, ComparisonTable CompareTable)
            {
                ComparisonTable ct = CompareTable;
                DataRow dr;
                dr = dt.NewRow();

                foreach (ComparisonTableObject o in ct.ToArray())
                {
                    // A Control variable is needed because GetVal takes the container by ref and
                    // cannot be given the FormView variable directly.
                    Control _Ctrl = formview;
                    try
                    {
                        dr[o.ColumnName] = CtrlWebControl.GetVal(ref _Ctrl, o.ControlID);
                    }
                    catch { }
                }
                // AcceptChanges marks the new row Unchanged, so later GetChanges calls or adapter
                // updates do not see it as an insert.
                dt.Rows.Add(dr);
                dt.AcceptChanges();
            }
            #endregion

            #region {SetDataSourceAndBind}
            static public void SetDataSourceAndBind(ref FormView formview, object DataSource)
            {
                Control tCtrl = formview;
                _SetDataSourceAndBind(ref tCtrl, DataSource);
            }
            #endregion

          
            #region {ToTable}
            /// <summary>
            /// The columns come from CtrlDataTable.GenerateNewDataTable(ct); the single row is then
            /// filled from the same ComparisonTable, so column names and IDs stay paired.
            /// </summary>
            static public DataTable ToTable(ref FormView formview , ComparisonTable ct)
            {
                DataTable result = CtrlDataTable.GenerateNewDataTable(ct);
                _SetDataToDataTable(ref formview, ref result, ct);
                return result;
            }
            #endregion

        }
        #endregion

        #region {GridCtrl}
        /// <summary>
        /// Copies DataGrid or GridView rows into a DataTable, and binds either grid through the
        /// shared binder.
        /// </summary>
        public class GridCtrl
        {
            /// <summary>
            /// Adds one table row per DataGrid data item, in display order. When RemoveControlId is
            /// non-empty, an item whose control with that ID is checked is skipped, and an item
            /// without that control is kept. A control found under that ID must be a CheckBox, or
            /// the cast throws. RemoveControlId must not be null, because its Length is read.
            /// </summary>
            internal static void _SetDataToDataTable(ref DataGrid Grid, ref DataTable dt, ComparisonTable CompareTable,string RemoveControlId)
            {
                ComparisonTable ct = CompareTable;
                bool rm;
                object findControl;
                CheckBox removeCheckBox;
                DataRow dr;
       
                // DataGrid.Items contains only data items, so header, footer and pager rows never
                // become table rows.
                foreach (DataGridItem item in Grid.Items)
                {
                    rm = false;

                    if (RemoveControlId.Length > 0)
                    {
                        findControl =item.FindControl(RemoveControlId);
                        if (findControl != null)
                        {
                            removeCheckBox = (CheckBox)findControl;
                            if (removeCheckBox != null)
                                rm = removeCheckBox.Checked;
                        }
                    }
                    if (!rm)
                    {
                        dr = dt.NewRow();

                        foreach (ComparisonTableObject o in ct.ToArray())
                        {
                            Control _Ctrl = item;
                            try
                            {
                                // Each ControlID is looked up inside the current item, so an ID
                                // that repeats in every row resolves to that row's own control. As
                                // in FormViewCtrl, any failure leaves the column at its default.
                                dr[o.ColumnName] = CtrlWebControl.GetVal(ref _Ctrl, o.ControlID);
                            }
                            catch { }
                        }
                        dt.Rows.Add(dr);
                    }
                }
                // Called once after all rows are added, so every row ends Unchanged.
                dt.AcceptChanges();
            }

            /// <summary>
            /// GridView version with the same rules, over GridView.Rows, which likewise holds only
            /// data rows. For example, with three rows and the remove box checked on the second,
            /// the table gets two rows, taken from rows one and three.
            /// </summary>
            internal static void _SetDataToDataTable(ref GridView Grid, ref DataTable dt, ComparisonTable CompareTable, string RemoveControlId)
            {
                ComparisonTable ct = CompareTable;
                bool rm;
                object findControl;
                CheckBox removeCheckBox;
                DataRow dr;

                foreach (GridViewRow item in Grid.Rows)
                {
                    rm = false;

                    if (RemoveControlId.Length > 0)
                    {
                        findControl = item.FindControl(RemoveControlId);
                        if (findControl != null)
                        {
                            removeCheckBox = (CheckBox)findControl;
                            if (removeCheckBox != null)
                                rm = removeCheckBox.Checked;
                        }
                    }
                    if (!rm)
                    {
                        dr = dt.NewRow();

                        foreach (ComparisonTableObject o in ct.ToArray())
                        {
                            Control _Ctrl = item;
                            try
                            {
                                dr[o.ColumnName] = CtrlWebControl.GetVal(ref _Ctrl, o.ControlID);
                            }
                            catch { }
                        }
                        dt.Rows.Add(dr);
                    }
                }
                dt.AcceptChanges();
            }

            static public void SetDataSourceAndBind(ref DataGrid Grid, object DataSource)
            {
                Control tCtrl = Grid;
                _SetDataSourceAndBind(ref tCtrl, DataSource);
            }
            static public void SetDataSourceAndBind(ref GridView Grid, object DataSource)
            {
                Control tCtrl = Grid;
                _SetDataSourceAndBind(ref tCtrl, DataSource);
            }

            /// <summary>
            /// Passing string.Empty turns the remove check off, so every data row is copied.
            /// </summary>
            static public DataTable ToTable(ref GridView Grid, ComparisonTable ct)
            {
                DataTable result = CtrlDataTable.GenerateNewDataTable(ct);
                _SetDataToDataTable(ref Grid, ref result, ct, string.Empty);
                return result;
            }
            static public DataTable ToTable(ref DataGrid Grid, ComparisonTable ct)
            {
                DataTable result = CtrlDataTable.GenerateNewDataTable(ct);
                _SetDataToDataTable(ref Grid, ref result, ct, string.Empty);
                return result;
            }
            /// <summary>
            /// RemoveCheckBoxId names a CheckBox in each row; rows where it is checked are left out
            /// of the result.
            /// </summary>
            static public DataTable ToTable(ref GridView Grid, ComparisonTable ct,string RemoveCheckBoxId)
            {
                DataTable result = CtrlDataTable.GenerateNewDataTable(ct);
                _SetDataToDataTable(ref Grid, ref result, ct, RemoveCheckBoxId);
                return result;
            }
            static public DataTable ToTable(ref DataGrid Grid, ComparisonTable ct, string RemoveCheckBoxId)
            {
                DataTable result = CtrlDataTable.GenerateNewDataTable(ct);
                _SetDataToDataTable(ref Grid, ref result, ct, RemoveCheckBoxId);
                return result;
            }
          


        }
        #endregion

        #region {RepeaterCtrl}
        /// <summary>
        /// Repeater counterpart of GridCtrl: binding, and copying items into a DataTable.
        /// </summary>
        public class RepeaterCtrl
        {
            /// <summary>
            /// Same skip and copy rules as the grid versions, over Repeater.Items. That collection
            /// holds only Item and AlternatingItem entries, not header, footer or separator
            /// templates.
            /// </summary>
            private static void SetDataToDataTable(ref Repeater rpt ,ref DataTable dt, ComparisonTable CompareTable, string RemoveControlId)
            {
                ComparisonTable ct = CompareTable;
                bool rm;
                object findControl;
                CheckBox removeCheckBox;
                DataRow dr;

                foreach (RepeaterItem item in rpt.Items)
                {
                    rm = false;

                    if (RemoveControlId.Length > 0)
                    {
                        findControl = item.FindControl(RemoveControlId);
                        if (findControl != null)
                        {
                            removeCheckBox = (CheckBox)findControl;
                            if (removeCheckBox != null)
                                rm = removeCheckBox.Checked;
                        }
                    }
                    if (!rm)
                    {
                        dr = dt.NewRow();

                        foreach (ComparisonTableObject o in ct.ToArray())
                        {
                            Control _Ctrl = item;
                            try
                            {
                                dr[o.ColumnName] = CtrlWebControl.GetVal(ref _Ctrl, o.ControlID);
                            }
                            catch { }
    
                        }
                        dt.Rows.Add(dr);
                    }
                }
                dt.AcceptChanges();
            }
            static public void SetDataSourceAndBind(ref Repeater rpt, object DataSource)
            {
                Control ctrl = rpt;
                _SetDataSourceAndBind(ref ctrl, DataSource);
            }

            static public DataTable ToTable(ref Repeater rpt, ComparisonTable ct)
            {
                DataTable result = CtrlDataTable.GenerateNewDataTable(ct);
                SetDataToDataTable(ref rpt, ref result, ct, string.Empty);
                return result;
            }

            static public DataTable ToTable(ref Repeater rpt, ComparisonTable ct,string RemoveCheckBoxId)
            {
                DataTable result = CtrlDataTable.GenerateNewDataTable(ct);
                SetDataToDataTable(ref rpt, ref result, ct, RemoveCheckBoxId);
                return result;
            }



        }
        #endregion

        #region {ListItemCtrl}
        /// <summary>
        /// Fills list controls from arrays or DataTables, selects values, and copies ListItems.
        /// Every method here appends items and none clears a list, so callers must clear first (for
        /// example with Initial) to avoid duplicate entries.
        /// </summary>
        public class ListItemCtrl
        {
            #region {_SetItemsToCtrl}
            /// <summary>
            /// RadioButtonList has no branch, so items passed for one are dropped without error,
            /// even though _SetSelectedValue does handle that type.
            /// </summary>
            private static void _AddListItemsToCtrl(ref Control Ctrl, ListItem[] items)
            {
                if (Ctrl is ListBox)
                { ((ListBox)Ctrl).Items.AddRange(items); }
                else if (Ctrl is DropDownList)
                { ((DropDownList)Ctrl).Items.AddRange(items); }
                else if (Ctrl is CheckBoxList)
                { ((CheckBoxList)Ctrl).Items.AddRange(items); }
            }

            /// <param name="Ctrl">Web UI 元件</param>
            /// <param name="val">指定要選取的值</param>
            /// <param name="IfNon"> True:當指定的選項不存在時則自動新增並選取 ; False:無作為</param>
            private static void _SetSelectedValue(ref Control Ctrl, string val,bool IfNon)
            {
                ListControl _Ctrl = null;
                ListItem listItem = null;
                int index = 0;

                // Only these four list types are handled; anything else, including a null control,
                // is left unchanged.
                if (Ctrl is ListBox || Ctrl is DropDownList || Ctrl is CheckBoxList ||  Ctrl is RadioButtonList)
                {
                    _Ctrl = (ListControl)Ctrl ;
                    
                    // FindByValue returns the first item with that value, or null. IndexOf(null)
                    // then gives -1, which is the not-found case below.
                    listItem = _Ctrl.Items.FindByValue(val);
                    index = _Ctrl.Items.IndexOf(listItem);
                    // Every item is deselected first, so a multi-select ListBox or CheckBoxList
                    // ends with at most one selection. It ends with none when the value is missing
                    // and IfNon is false.
                    foreach (ListItem item in _Ctrl.Items)
                        item.Selected = false;
                    if (index != -1)
                        _Ctrl.Items[index].Selected = true;
                    else
                    {
                        if (IfNon)
                        {
                            // With IfNon true, a missing value is appended and selected. Selecting
                            // "C03" in a list without it adds an item shown as "C03*" with value
                            // "C03", placed at the end of the list.
                            _Ctrl.Items.Add(new ListItem(val.ToString() + "*", val.ToString()));
                            _Ctrl.Items[_Ctrl.Items.Count - 1].Selected = true;
                        }
                    }
                }
            }
            #endregion

            /// <summary>
            /// 將資料匯入為 ListItem List
            /// </summary>
            /// <param name="ListObj">List ListItem 物件</param>
            /// <param name="dt">DataTable 資料表</param>
            /// <param name="TextFieldIndex">顯示於選單的資訊所在的行數，由 0 起始</param>
            /// <param name="ValueFieldIndex">值由哪一行來取得，行數由 0 起始</param>
            public static void ImportItems(ref List<ListItem> ListObj, DataTable dt, int TextFieldIndex, int ValueFieldIndex)
            {
                // Creates the list when the caller passes null. Because ListObj is ref, the
                // caller's variable then refers to the new list.
                if (ListObj == null)
                {
                    ListObj = new List<ListItem>();
                }
            
                foreach (DataRow dr in dt.Rows)
                {
                    // The indexes are zero-based column positions. A DBNull cell gives an empty
                    // string through ToString.
                    ListItem li= new ListItem(dr[TextFieldIndex].ToString(), dr[ValueFieldIndex].ToString());
                    ListObj.Add(li);
                }


            }
            public static void ImportItems(ref List<ListItem> ListObj, DataTable dt,string TextFieldName,string ValueFieldName)
            {
                if (ListObj == null)
                {
                    ListObj = new List<ListItem>();
                }

                foreach (DataRow dr in dt.Rows)
                {
                    ListItem li = new ListItem(dr[TextFieldName].ToString(), dr[ValueFieldName].ToString());
                    ListObj.Add(li);
                }


            }
            /// <summary>
            /// Does the same as the ListControl overload below, for callers that hold a
            /// DropDownList variable.
            /// </summary>
            [Obsolete("請改用 ImportItems(ListControl,DataTable,int,int) 方法進行資料來源資料匯入方法")]
            public static void ImportItems(ref DropDownList combo, DataTable dt, int TextFieldIndex, int ValueFieldIndex)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    combo.Items.Add(new ListItem(dr[TextFieldIndex].ToString(), dr[ValueFieldIndex].ToString()));
                }
            }
            [Obsolete("請改用 ImportItems(ListControl,DataTable,string,string) 方法進行資料來源資料匯入方法")]
            public static void ImportItems(ref DropDownList combo, DataTable dt, string TextFieldName, string ValueFieldName)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    combo.Items.Add(new ListItem(dr[TextFieldName].ToString(), dr[ValueFieldName].ToString()));
                }
            }

            /// <summary>
            /// Accepts any ListControl, including RadioButtonList and CheckBoxList, which
            /// _AddListItemsToCtrl does not fill.
            /// </summary>
            public static void ImportItems(ListControl combo, DataTable dt, int TextFieldIndex, int ValueFieldIndex) 
            {
                foreach (DataRow dr in dt.Rows)
                {
                    combo.Items.Add(new ListItem(dr[TextFieldIndex].ToString(), dr[ValueFieldIndex].ToString()));
                }

            }
            public static void ImportItems(ListControl combo, DataTable dt, string TextFieldName, string ValueFieldName) 
            {
                foreach (DataRow dr in dt.Rows)
                {
                    combo.Items.Add(new ListItem(dr[TextFieldName].ToString(), dr[ValueFieldName].ToString()));
                }

            }

            public static void ImportItems(ref DropDownList combo, DataTable dt, int TextFieldIndex, int ValueFieldIndex, int optgroupFieldIndex)
            {
                // The optgroup column is used only when the table has exactly three columns; with
                // any other count, optgroupFieldIndex is ignored and plain items are added. For a
                // (text, value, group) table with indexes 0, 1, 2, each item gets an "optgroup"
                // attribute holding its group cell.
                if (dt.Columns.Count == 3)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        ListItem li = new ListItem(dr[TextFieldIndex].ToString(), dr[ValueFieldIndex].ToString());
                        li.Attributes.Add("optgroup", dr[optgroupFieldIndex].ToString());
                        combo.Items.Add(li);
                    }
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        combo.Items.Add(new ListItem(dr[TextFieldIndex].ToString(), dr[ValueFieldIndex].ToString()));
                    }
                }
            }

            public static void ImportItems(ListControl combo, DataTable dt, int TextFieldIndex, int ValueFieldIndex, int optgroupFieldIndex)
            {
                if (dt.Columns.Count == 3)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        ListItem li = new ListItem(dr[TextFieldIndex].ToString(), dr[ValueFieldIndex].ToString());
                        li.Attributes.Add("optgroup", dr[optgroupFieldIndex].ToString());
                        combo.Items.Add(li);
                    }
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        combo.Items.Add(new ListItem(dr[TextFieldIndex].ToString(), dr[ValueFieldIndex].ToString()));
                    }
                }
            }

            public static void ImportItems(ref DropDownList combo, DataTable dt, string TextFieldName, string ValueFieldName,string optgroupFieldName)
            {
                // This name-based version checks only that the optgroup column exists, so extra
                // columns do not turn grouping off.
                if (dt.Columns.Contains(optgroupFieldName ))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        ListItem li;
                        li = new ListItem(dr[TextFieldName].ToString(), dr[ValueFieldName].ToString());
                        li.Attributes.Add("optgroup", dr[optgroupFieldName].ToString ());
                        combo.Items.Add(li);
                    }
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        combo.Items.Add(new ListItem(dr[TextFieldName].ToString(), dr[ValueFieldName].ToString()));
                    }
                }
            }

            public static void ImportItems(ListControl combo, DataTable dt, string TextFieldName, string ValueFieldName, string optgroupFieldName)
            {
                if (dt.Columns.Contains(optgroupFieldName))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        ListItem li;
                        li = new ListItem(dr[TextFieldName].ToString(), dr[ValueFieldName].ToString());
                        li.Attributes.Add("optgroup", dr[optgroupFieldName].ToString());
                        combo.Items.Add(li);
                    }
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        combo.Items.Add(new ListItem(dr[TextFieldName].ToString(), dr[ValueFieldName].ToString()));
                    }
                }
            }

            #region {SetItems}
            /// <summary>
            /// defaultItem is placed first, ahead of items, and all are added in one AddRange call.
            /// </summary>
            public static void SetItems(ref Control Ctrl, ListItem[] items, ListItem defaultItem)
            {
                List<ListItem> li = new List<ListItem>();
                li.Add(defaultItem);
                li.AddRange(items);
                _AddListItemsToCtrl(ref Ctrl, li.ToArray());
            }

            /// <param name="Ctrl">Web UI Control</param>
            /// <param name="items">List Item Array</param>
            public static void SetItems(ref Control Ctrl, ListItem[] items)
            {
                _AddListItemsToCtrl(ref Ctrl, items);
            }

            /// <param name="WebCtrlContainer">Web UI Control</param>
            /// <param name="FindCtrlId">被搜尋到的元件</param>
            /// <param name="items">List Item Array</param>
            public static void SetItems(ref Control WebCtrlContainer,string FindCtrlId, ListItem[] items)
            {
                // A missing ID is skipped without error.
                Control Ctrl = WebCtrlContainer.FindControl(FindCtrlId);
                if(Ctrl!=null)
                    _AddListItemsToCtrl(ref Ctrl, items);
            }

            /// <param name="WebCtrlContainer">Web UI Control</param>
            /// <param name="FindCtrlId">被搜尋到的元件</param>
            /// <param name="items">List Item Array</param>
            /// <param name="defaultItem">ListItem</param>
            public static void SetItems(ref Control WebCtrlContainer, string FindCtrlId,ListItem[] items, ListItem defaultItem)
            {
                Control Ctrl = WebCtrlContainer.FindControl(FindCtrlId);
                if (Ctrl != null)
                {
                    List<ListItem> li = new List<ListItem>();
                    li.Add(defaultItem);
                    li.AddRange(items);
                    _AddListItemsToCtrl(ref Ctrl, li.ToArray());
                }
            }

            /// <summary>
            /// Adds defaultItem and items, and keeps SourceValue selectable even when it is not
            /// among them. The search covers only the passed items, not items already in the
            /// control. If the value is absent, an item with value SourceValue and a fixed notice
            /// after it in its text is inserted at index 0, ahead of defaultItem, and then
            /// selected. For example, "X" with a blank default and "A","B" yields the X item,
            /// blank, A, B, with X selected. If the value is found, the selection is left
            /// untouched.
            /// </summary>
            public static void SetItems(ref Control WebCtrlContainer, string FindCtrlId, ListItem[] items, string SourceValue, ListItem defaultItem)
            {
                Control Ctrl = WebCtrlContainer.FindControl(FindCtrlId);
                if (Ctrl != null)
                {
                    List<ListItem> _items = new List<ListItem>();
                    _items.Add(defaultItem);
                    _items.AddRange(items);

                    bool isFound = false;
                    foreach (ListItem item in _items)
                    {
                        if (item.Value == SourceValue)
                        {
                            isFound = true;
                            break;
                        }
                    }

                    if(!isFound){
                        ListItem addedItem = new ListItem( SourceValue+":::選項已遺失，原始值已為您保留！" , SourceValue );
                        _items.Insert(0, addedItem);
                    }

                    _AddListItemsToCtrl(ref Ctrl, _items.ToArray());
                    // Selection must follow the add, because _SetSelectedValue searches the
                    // control's items. The value now exists, so the IfNon add path is not taken.
                    if (!isFound)
                        SetSelectedValue(ref Ctrl, SourceValue);
                }
            }
            #endregion

            #region {SetSelectedValue}
            /// <summary>
            /// IfNon defaults to true here, so a missing value is added and selected; _SetVal
            /// depends on this default.
            /// </summary>
            public static void SetSelectedValue(ref Control Ctrl, string val)
            {
                _SetSelectedValue(ref Ctrl, val, true);
            }
            public static void SetSelectedValue(ref Control Ctrl, string val, bool IfNon)
            {
                _SetSelectedValue(ref Ctrl, val, IfNon);
            }
            #endregion
            #region {CopyToNew}
            /// <summary>
            /// Builds new ListItem objects that copy Text, Value, Selected and Enabled, so the
            /// result can fill another control without sharing item state. Attributes such as
            /// optgroup are not copied. An empty input returns a one-element array holding a blank
            /// ListItem, not an empty array.
            /// </summary>
            public static ListItem[] CopyToNew(List<ListItem> items)
            {
                if (items.Count > 0)
                {
                    List<ListItem> li = new List<ListItem>();

                    foreach (ListItem l in items)
                    {
                        li.Add(new ListItem(l.Text, l.Value){Selected = l.Selected , Enabled = l.Enabled});
                    }
                    return li.ToArray();
                }
                else
                {
                    ListItem[] li = new ListItem[1];
                    li[0] = new ListItem();
                    return li;
                }
            }
            /// <summary>
            /// Same copy rules and empty-input result, for an array.
            /// </summary>
            public static ListItem[] CopyToNew(ListItem[] items)
            {
                if (items.Length > 0)
                {
                    List<ListItem> li = new List<ListItem>();

                    foreach (ListItem l in items)
                    {
                        li.Add(new ListItem(l.Text, l.Value) { Selected = l.Selected, Enabled = l.Enabled });
                    }
                    return li.ToArray();
                }
                else
                {
                    ListItem[] li = new ListItem[1];
                    li[0] = new ListItem();
                    return li;
                }
            }
            /// <summary>
            /// Same rules for a control's ListItemCollection, for example to copy one
            /// DropDownList's items into another list.
            /// </summary>
            public static ListItem[] CopyToNew(ListItemCollection items)
            {
                if (items.Count > 0)
                {
                    List<ListItem> li = new List<ListItem>();

                    foreach (ListItem l in items)
                    {
                        li.Add(new ListItem(l.Text, l.Value) { Selected = l.Selected, Enabled = l.Enabled });
                    }
                    return li.ToArray();
                }
                else
                {
                    ListItem[] li = new ListItem[1];
                    li[0] = new ListItem();
                    return li;
                }
            }
            #endregion
        }
        #endregion
    }
}
