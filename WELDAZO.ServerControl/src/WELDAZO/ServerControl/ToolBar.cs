/*
 * Builds a toolbar of up to seven postback buttons and an optional search textbox inside one
 * panel, and turns any button click into one ToolBarClick event. Which buttons appear, their
 * captions, their disabled flags and the spacing are kept in ViewState as strings, and
 * CreateChildControls reads them to build the children in a fixed order. Each button's Click goes
 * to ToolBar_Click, which maps the button's CommandArgument to a ButtonAction, adds the current
 * search text and raises ToolBarClick through OnToolBarClick. The delete button is a ConfirmButton
 * fed by the delete confirm settings, and the search button is the panel's default button.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace WELDAZO.ServerControl
{
    [System.Web.UI.ToolboxData("<{0}:ToolBarStyle runat=server />")]
    [System.ComponentModel.DefaultProperty("SearchValue")]
    [System.ComponentModel.DefaultEvent("ToolBarClick")]
    public class ToolBarStyle : System.Web.UI.WebControls.CompositeControl
    {
        #region "變數區"
        /// <summary>
        /// Holds the search textbox across calls. It is created only when CreateChildControls runs
        /// with UseSearchButton on, so it stays null when there is no search button.
        /// </summary>
        System.Web.UI.WebControls.TextBox txtSearch = null;
        /// <summary>
        /// The three delete confirm settings are plain fields, not ViewState entries, so they do
        /// not persist across postbacks and must be set again on each request, for example from
        /// markup.
        /// </summary>
        private string _ConfirmText = string.Empty;
        private string _ConfirmAgainText = string.Empty;
        private bool _EnableConfirmAgain = false;

        #endregion
        #region "屬性區"
        /// <summary>
        /// 啟用工具列按鈕之間的間隔
        /// </summary>
        public bool EnableControlInterval
        {
            get
            {
                // Missing ViewState entries are read as "1", so spacing is on by default. All
                // flags are stored as "1" or "0" strings.
                string _flag = (string)ViewState["eni"];
                return ((_flag == null ? "1" : _flag) == "1");
            }
            set
            {
                // Booleans are stored as "1" or "0" strings, and the getter compares against "1".
                ViewState["eni"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 搜尋欄位內的值
        /// </summary>
        public string SearchValue
        {
            get
            {
                // Before the children are created there is no textbox, so the value is empty
                // rather than null.
                if (txtSearch == null)
                    return string.Empty;

                return txtSearch.Text;
            }
            set
            {
                // The child controls are created first so txtSearch exists before Text is
                // assigned.
                this.EnsureChildControls();
                // When UseSearchButton is off, CreateChildControls makes no textbox, so the
                // assigned value is dropped and SearchValue keeps returning an empty string.
                if (txtSearch != null)
                    txtSearch.Text = value;
            }
        }
        /// <summary>
        /// 取得或設定刪除時的確認提示
        /// </summary>
        public string DeleteConfirmText
        {
            get
            {
                return _ConfirmText;
            }
            set
            {
                _ConfirmText = value;
            }
        }
        /// <summary>
        /// 取得或設定是否啟動刪除時第二次的確認提示
        /// </summary>
        public bool EnableDeleteConfirmAgain
        {
            get
            {
                return _EnableConfirmAgain;
            }
            set
            {
                _EnableConfirmAgain = value;
            }
        }
        /// <summary>
        /// 取得或設定刪除時第二次的確認提示訊息
        /// </summary>
        public string DeleteConfirmAgainText
        {
            get
            {
                return _ConfirmAgainText;
            }
            set
            {
                _ConfirmAgainText = value;
            }
        }
        /// <summary>
        /// 新增按鈕顯示的文字
        /// </summary>
        public string ButtonAddText
        {
            get
            {
                // Only a missing entry falls back to the default caption. Setting the caption to
                // an empty string stores "" and renders a button with no text.
                string _text = (string)ViewState["ta"];
                return (_text == null ? "新增" : _text);
            }
            set
            {
                ViewState["ta"] = value;
            }
        }
        /// <summary>
        /// 修改按鈕顯示的文字
        /// </summary>
        public string ButtonEditText
        {
            get
            {
                string _text = (string)ViewState["te"];
                return (_text == null ? "修改" : _text);
            }
            set
            {
                ViewState["te"] = value;
            }
        }
        /// <summary>
        /// 儲存按鈕顯示的文字
        /// </summary>
        public string ButtonSaveText
        {
            get
            {
                string _text = (string)ViewState["ts"];
                return (_text == null ? "儲存" : _text);
            }
            set
            {
                ViewState["ts"] = value;
            }
        }
        /// <summary>
        /// 取消按鈕顯示的文字
        /// </summary>
        public string ButtonCancelText
        {
            get
            {
                string _text = (string)ViewState["tc"];
                return (_text == null ? "取消" : _text);
            }
            set
            {
                ViewState["tc"] = value;
            }
        }
        /// <summary>
        /// 刪除按鈕顯示的文字
        /// </summary>
        public string ButtonDeleteText
        {
            get
            {
                string _text = (string)ViewState["td"];
                return (_text == null ? "刪除" : _text);
            }
            set
            {
                ViewState["td"] = value;
            }
        }
        /// <summary>
        /// 列印按鈕顯示的文字
        /// </summary>
        public string ButtonPrintText
        {
            get
            {
                string _text = (string)ViewState["tp"];
                return (_text == null ? "列印" : _text);
            }
            set
            {
                ViewState["tp"] = value;
            }
        }
        /// <summary>
        /// 搜尋按鈕顯示的文字
        /// </summary>
        public string ButtonSearchText
        {
            get
            {
                string _text = (string)ViewState["tsr"];
                return (_text == null ? "搜尋" : _text);
            }
            set
            {
                ViewState["tsr"] = value;
            }
        }


        /// <summary>
        /// 停止新增按鈕的功能。(便於人機審查權限管理)
        /// </summary>
        public bool DisabledButtonAdd
        {
            get
            {
                string _flag = (string)ViewState["da"];
                // Disabled flags default to "0", so every button starts enabled until one of these
                // is set to true.
                return ((_flag == null ? "0" : _flag) == "1");
            }
            set
            {
                ViewState["da"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 停止修改按鈕的功能。(便於人機審查權限管理)
        /// </summary>
        public bool DisabledButtonEdit
        {
            get
            {
                string _flag = (string)ViewState["de"];
                return ((_flag == null ? "0" : _flag) == "1");
            }
            set
            {
                ViewState["de"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 停止儲存按鈕的功能。(便於人機審查權限管理)
        /// </summary>
        public bool DisabledButtonSave
        {
            get
            {
                string _flag = (string)ViewState["ds"];
                return ((_flag == null ? "0" : _flag) == "1");
            }
            set
            {
                ViewState["ds"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 停止取消按鈕的功能。(便於人機審查權限管理)
        /// </summary>
        public bool DisabledButtonCancel
        {
            get
            {
                string _flag = (string)ViewState["dc"];
                return ((_flag == null ? "0" : _flag) == "1");
            }
            set
            {
                ViewState["dc"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 停止刪除按鈕的功能。(便於人機審查權限管理)
        /// </summary>
        public bool DisabledButtonDelete
        {
            get
            {
                string _flag = (string)ViewState["dd"];
                return ((_flag == null ? "0" : _flag) == "1");
            }
            set
            {
                ViewState["dd"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 停止列印按鈕的功能。(便於人機審查權限管理)
        /// </summary>
        public bool DisabledButtonPrint
        {
            get
            {
                string _flag = (string)ViewState["dp"];
                return ((_flag == null ? "0" : _flag) == "1");
            }
            set
            {
                ViewState["dp"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 停止搜尋按鈕的功能。(便於人機審查權限管理)
        /// </summary>
        public bool DisabledButtonSearch
        {
            get
            {
                string _flag = (string)ViewState["dsr"];
                return ((_flag == null ? "0" : _flag) == "1");
            }
            set
            {
                ViewState["dsr"] = (value ? "1" : "0");
            }
        }

        /// <summary>
        /// 使用新增按鈕
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool UseAddButton
        {
            get
            {
                // Use flags default to "1", so all seven buttons are shown unless one is turned
                // off.
                string _flag = (string)ViewState["ad"];
                return ((_flag == null ? "1" : _flag) == "1");
            }
            set
            {
                ViewState["ad"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 使用修改按鈕
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool UseEditButton
        {
            get
            {
                string _flag = (string)ViewState["et"];
                return ((_flag == null ? "1" : _flag) == "1");
            }
            set
            {
                ViewState["et"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 使用儲存按鈕
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool UseSaveButton
        {
            get
            {
                string _flag = (string)ViewState["sv"];
                return ((_flag == null ? "1" : _flag) == "1");
            }
            set
            {
                ViewState["sv"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 使用取消按鈕
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool UseCancelButton
        {
            get
            {
                // A missing entry is read as true, as the DefaultValue(true) attribute tells the
                // designer.
                string _flag = (string)ViewState["cnl"];
                return ((_flag == null ? "1" : _flag) == "1");
            }
            set
            {
                ViewState["cnl"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 使用刪除按鈕
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool UseDeleteButton
        {
            get
            {
                // Each flag needs its own ViewState key. "d" holds the delete use flag and "dd"
                // holds the delete disabled flag, so reusing a key would make two properties
                // overwrite each other.
                string _flag = (string)ViewState["d"];
                return ((_flag == null ? "1" : _flag) == "1");
            }
            set
            {
                ViewState["d"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 使用列印按鈕
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool UsePrintButton
        {
            get
            {
                string _flag = (string)ViewState["p"];
                return ((_flag == null ? "1" : _flag) == "1");
            }
            set
            {
                ViewState["p"] = (value ? "1" : "0");
            }
        }
        /// <summary>
        /// 使用搜尋輸入及按鈕
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool UseSearchButton
        {
            get
            {
                string _flag = (string)ViewState["srh"];
                return ((_flag == null ? "1" : _flag) == "1");
            }
            set
            {
                ViewState["srh"] = (value ? "1" : "0");
            }
        }
        #endregion
        #region "內部類別"
        /// <summary>
        /// 按鈕屬性
        /// </summary>
        protected class ButtonProperty
        {
            /// <summary>
            /// Carries one button's ID, caption and disabled state from the ViewState properties
            /// into CreateChildControls. That ID is also used as the button's control ID,
            /// CommandArgument and CSS class.
            /// </summary>
            public ButtonProperty(string ID, string Text, bool Disabled)
            {
                _ID = ID;
                _Text = Text;
                _Disabled = Disabled;
            }
            private string _ID = string.Empty;
            public string ID
            {
                get
                {
                    return _ID;
                }
                set
                {
                    _ID = value;
                }
            }
            private string _Text = string.Empty;
            public string Text
            {
                get
                {
                    return _Text;
                }
                set
                {
                    _Text = value;
                }
            }
            private bool _Disabled = false;
            public bool Disabled
            {
                get
                {
                    return _Disabled;
                }
                set
                {
                    _Disabled = value;
                }
            }
        }
        #endregion

        #region "繪圖區"
        /// <summary>
        /// The Use, Disabled and text properties are read only here. The SearchValue setter calls
        /// EnsureChildControls, so a change to those properties after SearchValue is set, or after
        /// the children exist, does not reshape the toolbar unless the children are rebuilt.
        /// </summary>
        protected override void CreateChildControls()
        {
            // The list order sets the button order in the panel: add, edit, save, cancel, delete,
            // print, search.
            List<ButtonProperty> _Buttons = new List<ButtonProperty>();

            if (UseAddButton)
            {
                _Buttons.Add(new ButtonProperty("add", ButtonAddText, DisabledButtonAdd));
            }
            if (UseEditButton)
            {
                _Buttons.Add(new ButtonProperty("edit", ButtonEditText, DisabledButtonEdit));
            }
            if (UseSaveButton)
            {
                _Buttons.Add(new ButtonProperty("save", ButtonSaveText, DisabledButtonSave));
            }
            if (UseCancelButton)
            {
                _Buttons.Add(new ButtonProperty("cancel", ButtonCancelText, DisabledButtonCancel));
            }
            if (UseDeleteButton)
            {
                _Buttons.Add(new ButtonProperty("delete", ButtonDeleteText, DisabledButtonDelete));
            }
            if (UsePrintButton)
            {
                _Buttons.Add(new ButtonProperty("print", ButtonPrintText, DisabledButtonPrint));
            }
            if (UseSearchButton)
            {
                _Buttons.Add(new ButtonProperty("search", ButtonSearchText, DisabledButtonSearch));
            }

            System.Web.UI.WebControls.Literal _newText = null;
            System.Web.UI.WebControls.Button _newButton = null;

            // 用 Panel 的原因是可以設定預設次秀以便使用者能按 Enter 就可以進行搜尋
            System.Web.UI.WebControls.Panel _newPanel = new System.Web.UI.WebControls.Panel();
            // The panel is the only direct child, and its div is the outermost rendered element
            // because RenderBeginTag and RenderEndTag write nothing.
            _newPanel.ID = "wrap";
            _newPanel.CssClass = "toolbar-wrap";

            // 刪除的確認文字
            ConfirmButton cfmBtn;
            foreach (ButtonProperty prop in _Buttons)
            {
                // Only delete uses ConfirmButton, so the confirm prompt settings apply to that
                // button alone.
                if (prop.ID == "delete")
                {
                    // The ConfirmButton is first held as a Button so it can share the ID, caption
                    // and click wiring below with the plain buttons.
                    _newButton = new ConfirmButton();
                    cfmBtn = _newButton as ConfirmButton;
                    cfmBtn.EnableConfirmAgain = EnableDeleteConfirmAgain;
                    cfmBtn.ConfirmText = DeleteConfirmText;
                    cfmBtn.ConfirmAgainText = DeleteConfirmAgainText;
                }
                else
                {
                    _newButton = new System.Web.UI.WebControls.Button();
                }
                // The ID "search" is also what DefaultButton refers to, so renaming it would break
                // Enter-to-search in the panel.
                _newButton.ID = prop.ID;
                // ToolBar_Click maps the button to an action through CommandArgument, so these
                // strings must match the switch cases there.
                _newButton.CommandArgument = prop.ID;
                _newButton.Text = prop.Text;
                _newButton.CssClass = prop.ID;
                // A disabled button is still created and rendered, only with Enabled off, so the
                // layout does not change when a permission is revoked.
                _newButton.Enabled = !prop.Disabled;
                // The buttons are rebuilt on each request, so this wiring has to run again on
                // postback for clicks to reach ToolBar_Click.
                _newButton.Click += new EventHandler(ToolBar_Click);

                // 是搜尋按鈕
                if (prop.ID == "search")
                {
                    // DefaultButton takes the search button's ID, which is set above to "search".
                    _newPanel.DefaultButton = "search";
                    // 是搜尋用的 TextBox
                    if (txtSearch == null)
                    {
                        // The textbox is created only once per control instance. If
                        // CreateChildControls runs again, the existing textbox is added back to
                        // the new panel and keeps its Text.
                        txtSearch = new System.Web.UI.WebControls.TextBox();
                        txtSearch.ID = "txtSearch";
                    }
                    // The textbox is placed in front of the search button, with a spacer between
                    // them when EnableControlInterval is on.
                    _newPanel.Controls.Add(txtSearch);

                    // 每個物件之間以空白隔離 
                    if (EnableControlInterval)
                    {
                        _newText = new System.Web.UI.WebControls.Literal();
                        // A whitespace literal between inline elements leaves a visible gap
                        // between the rendered buttons.
                        _newText.Text = "\r\n\t";
                        _newPanel.Controls.Add(_newText);
                    }
                }
                _newPanel.Controls.Add(_newButton);

                // 若不是最後一個物件
                if (EnableControlInterval)
                {
                    // IndexOf uses reference equality on the ButtonProperty objects, which is
                    // enough to detect the last item. Because this is a break, the loop stops
                    // after the last button and no trailing spacer is added.
                    if( _Buttons.IndexOf( prop ) == _Buttons.Count - 1 )
                        break;

                    // For example, with three buttons the panel holds button, spacer, button,
                    // spacer, button.
                    _newText = new System.Web.UI.WebControls.Literal();
                    _newText.Text = "\r\n\t";
                    _newPanel.Controls.Add(_newText);
                }
          
            }
            // With every Use flag off, the list is empty and an empty panel is still added.
            this.Controls.Add(_newPanel);
        }

        /// <summary>
        /// Left empty on purpose, so no outer span tag is written around the panel.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }
        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        #endregion

        #region "事件處理區"

        /// <summary>
        /// Serves only as the key for the handler in the Events list. Since it is static, every
        /// instance shares the same key object, while each instance keeps its own list.
        /// </summary>
        private static readonly object ToolBarClickHandlerObject = new object();
        // 加入事件處理的程式碼。
        public event ToolBarClickEventHandler ToolBarClick
        {
            add
            {
                // Handlers are stored in the control's Events list instead of a delegate field.
                // This costs no field per instance when nobody subscribes.
                Events.AddHandler(
                    ToolBarClickHandlerObject,
                    value);
            }
            remove
            {
                Events.RemoveHandler(
                    ToolBarClickHandlerObject,
                    value);
            }
        }
        // 在伺服器控制項類別中，
        // 可使用 On<EventName> 關鍵字引發事件處理常式。
        // 這可讓繼承自您伺服器控制項的衍生類別，不需利用 add 和 remove 存取子，
        // 便可覆寫 On<EventName> 方法 (也就是相較於在其父類別上呼叫事件，
        // 衍生類別可選擇引發或不引發案叫該事件)。
        protected virtual void OnToolBarClick(
            ToolBarClickEventArgs e)
        {
            // 先檢查是否有註冊此事件的處理常式。

            ToolBarClickEventHandler eHandler =
                (ToolBarClickEventHandler)Events[ToolBarClickHandlerObject];
            // When no handler is registered, the click is ignored silently.
            if (null != eHandler)
            {
                eHandler(this, e);
            }
        }

        private void ToolBar_Click(object sender, EventArgs e)
        {
            // CurrentButtonAction starts as None, and each case below replaces it.
            ToolBarClickEventArgs _event = new ToolBarClickEventArgs();

            // Only Button (or ConfirmButton) senders are expected here; any other sender type
            // throws on the cast.
            switch (((System.Web.UI.WebControls.Button)sender).CommandArgument)
            {
                case "add":
                    _event.CurrentButtonAction = ButtonAction.Add;
                    break;
                case "edit":
                    _event.CurrentButtonAction = ButtonAction.Edit;
                    break;
                case "save":
                    _event.CurrentButtonAction = ButtonAction.Save;
                    break;
                case "cancel":
                    _event.CurrentButtonAction = ButtonAction.Cancel;
                    break;
                case "delete":
                    _event.CurrentButtonAction = ButtonAction.Delete;
                    break;
                case "print":
                    _event.CurrentButtonAction = ButtonAction.Print;
                    break;
                case "search":
                    _event.CurrentButtonAction = ButtonAction.Search;
                    break;
                // A CommandArgument that matches none of the seven IDs is reported as None rather
                // than raising an error.
                default:
                    _event.CurrentButtonAction = ButtonAction.None;
                    break;

            }

            // The search text is sent with every action, not only with search.
            _event.SearchValue = this.SearchValue;
            // The event goes through the virtual method, so a derived class can override
            // OnToolBarClick to intercept or suppress it.
            OnToolBarClick(_event);
        }
        #endregion
    }
}

#region "回傳事件參數"
/// <summary>
/// Declared outside the WELDAZO.ServerControl namespace, so it lives in the global namespace and
/// callers refer to it without a namespace prefix.
/// </summary>
public class ToolBarClickEventArgs : EventArgs
{
    public ToolBarClickEventArgs()
    {
    }
    #region "屬性區"
    /// <summary>
    /// Starts as an empty string rather than null, so reading SearchValue without setting it
    /// returns "".
    /// </summary>
    private string _SearchValue = string.Empty;
    public string SearchValue
    {
        get
        {
            return this._SearchValue;
        }
        set
        {
            _SearchValue = value;
        }
    }

    /// <summary>
    /// None is the default, matching the DefaultValue attribute below, and it also stands for an
    /// unrecognised button.
    /// </summary>
    private ButtonAction _CurrentButtonAction = ButtonAction.None;
    /// <summary>
    /// 取得目前被按下的按鈕
    /// </summary>
    [System.ComponentModel.DefaultValue(ButtonAction.None)]
    public ButtonAction CurrentButtonAction
    {
        get
        {
            return _CurrentButtonAction;
        }
        // Only code in this assembly can set the action; handlers outside it can only read it.
        internal set
        {
            _CurrentButtonAction = value;
        }
    }
    #endregion
}
#endregion
