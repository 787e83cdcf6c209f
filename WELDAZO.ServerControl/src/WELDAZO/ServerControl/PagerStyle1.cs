/*
 * Builds a numbered page-link bar as a single HTML table row, taking the current page from a
 * query-string parameter named "page" by default. RecordCount, set directly or read from a count
 * query through SetRecordCount, and PageSize together give the total page count.
 * CreateChildControls picks a window of at most five page numbers around the current page and adds
 * previous and next arrows. It adds "..." with links to the first and last pages when those fall
 * outside the window, and ends with a total-count cell. Each link reuses the current request
 * parameters with the page parameter added. Render writes only that child table, and BeginRowID
 * and EndRowID give the 1-based record range for the current page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Web.UI.HtmlControls;
using WELDAZO.Controller;

namespace WELDAZO.ServerControl
{
    /// <summary>
    /// 自訂的分頁控制項。
    /// </summary>
    [ToolboxData("<{0}:PagerStyle1 runat=server PageSize=10></{0}:PagerStyle1>")]
    [System.ComponentModel.Description("自訂的分頁控制項。")]
    public class PagerStyle1 : CompositeControl
    {
        /// <summary>
        /// Default class written on the table through the CssClass override.
        /// </summary>
        private string _pagerCss = "PagerStyle1";
        private string _paramName = "page";
        private string _movePreviousTextTitle = "上一頁";
        private string _moveNextTextTitle = "下一頁";
        private string _movePreviousText = "&laquo;";
        private string _moveNextText = "&raquo;";
        /// <summary>
        /// -1 means PageSize is not set; BeginRowID and EndRowID throw while it stays -1.
        /// </summary>
        private int _pagesize = -1;
        /// <summary>
        /// Empty means the PageName getter falls back to the current request path.
        /// </summary>
        private string _pagename = string.Empty;
        /// <summary>
        /// Color.Empty in any color field means no inline style is added for it.
        /// </summary>
        private Color _PageForeColor = Color.Empty;
        private Color _PageBackColor = Color.Empty;
        private Color _CurrentPageForeColor = Color.Empty;
        private Color _CurrentPageBackColor = Color.Empty;
        private Color _ArrowForeColor = Color.Empty;
        private Color _ArrowBackColor = Color.Empty;
        private Color _DotForeColor = Color.Empty;
        private Color _DotBackColor = Color.Empty;
        /// <summary>
        /// 自訂的分頁控制項。
        /// </summary>
        public PagerStyle1()
        {
        }

        /// <summary>
        /// 設定或取得分頁控制項的CSS名稱。
        /// </summary>
        public override string CssClass
        {
            get { return this._pagerCss; }
            set { this._pagerCss = value; }
        }
        /// <summary>
        /// 設定或取得往上一頁的顯示文字 (第一頁時, 不會顯示)。
        /// </summary>
        public string MovePreviousText
        {
            get { return _movePreviousText; }
            set { _movePreviousText = value; }
        }
        /// <summary>
        /// 設定或取得往上一頁的文字滑鼠提示訊息文字 (第一頁時, 不會顯示)。
        /// </summary>
        public string MovePreviousTextTitle
        {
            get { return _movePreviousTextTitle; }
            set { _movePreviousTextTitle = value; }
        }
        /// <summary>
        /// 設定或取得往下一頁的顯示文字 (最後一頁時, 不會顯示)。
        /// </summary>
        public string MoveNextText
        {
            get { return _moveNextText; }
            set { _moveNextText = value; }
        }
        /// <summary>
        /// 設定或取得往下一頁的文字滑鼠提示訊息文字 (最後一頁時, 不會顯示)。
        /// </summary>
        public string MoveNextTextTitle
        {
            get { return _moveNextTextTitle; }
            set { _moveNextTextTitle = value; }
        }
        /// <summary>
        /// 參數名稱 (預設名稱為：page)。
        /// </summary>
        public string PageIndexParameterName
        {
            get { return this._paramName; }
            set { this._paramName = value; }
        }
        /// <summary>
        /// 取得目前所在的頁數。
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                int index = 1;
                // A missing parameter, a non-numeric value or a value below 1 all give page 1; the
                // value is not compared with the page count here.
                if (!string.IsNullOrEmpty(Page.Request[_paramName]))
                    if (!int.TryParse(Page.Request[_paramName], out index) || index < 1) index = 1;
                return index;
            }
            set
            {
                // Values of 0 or less become 1.
                if (!(value > 0)) value = 1;
                // A page beyond the total count is ignored. Otherwise the current parameters, with
                // this page added, are handed to CtrlPage.Go.
                if (!(value > this.GetTotalPageCount()))
                {
                    WebParam wp = new WebParam();
                    wp.UseCurrent();
                    wp.Add(_paramName, value.ToString());
                    CtrlPage.Go(wp);
                }
            }
        }
        /// <summary>
        /// 設定或取得每頁要顯示的資料筆數。
        /// </summary>
        public int PageSize
        {
            get { return _pagesize; }
            set { _pagesize = value; }
        }
        /// <summary>
        /// 設定或取得資料庫的資料總筆數。
        /// </summary>
        public int RecordCount { get; set; }
        /// <summary>
        /// 設定或取得網頁檔名。
        /// </summary>
        public string PageName
        {
            get
            {
                // Lazily filled on first read and cached, so later reads keep the same path.
                if (_pagename.Length == 0)
                {
                    _pagename = System.Web.HttpContext.Current.Request.CurrentExecutionFilePath;
                }
                return _pagename;
            }
            set { _pagename = value; }
        }
        /// <summary>
        /// 取得目前目前顯示資料範圍的起始筆數編號。
        /// </summary>
        public int BeginRowID
        {
            get
            {
                if (this.PageSize == -1) { throw new Exception("在執行 BeginRowID 前必須指定每頁顯示的資料筆數。"); }
                // Example: page 3 with PageSize 10 gives 30 - 9 = 21, and EndRowID gives 30, so
                // rows 21 to 30 inclusive.
                return (this.CurrentPageIndex * this.PageSize) - (this.PageSize - 1);
            }
        }
        /// <summary>
        /// 取得目前目前顯示資料範圍的結束筆數編號。
        /// </summary>
        public int EndRowID
        {
            get
            {
                if (this.PageSize == -1) { throw new Exception("在執行 EndRowID 前必須指定每頁顯示的資料筆數。"); }
                // Not capped by RecordCount: with 25 records, PageSize 10 and page 3 this gives
                // 30.
                return this.CurrentPageIndex * this.PageSize;
            }
        }
        /// <summary>
        /// 設定或取得分頁號碼的文字顏色 (CSS 屬性名稱為 color)。
        /// </summary>
        public Color PageForeColor
        {
            get { return this._PageForeColor; }
            set { this._PageForeColor = value; }
        }
        /// <summary>
        /// 設定或取得分頁號碼的背景顏色 (CSS 屬性名稱為 background-color)。
        /// </summary>
        public Color PageBackColor
        {
            get { return this._PageBackColor; }
            set { this._PageBackColor = value; }
        }
        /// <summary>
        /// 設定或取得目前所在的分頁號碼文字顏色 (CSS 屬性名稱為 color)。
        /// </summary>
        public Color CurrentPageForeColor
        {
            get { return this._CurrentPageForeColor; }
            set { this._CurrentPageForeColor = value; }
        }
        /// <summary>
        /// 設定或取得目前所在的分頁號碼背景顏色 (CSS 屬性名稱為 background-color)。
        /// </summary>
        public Color CurrentPageBackColor
        {
            get { return this._CurrentPageBackColor; }
            set { this._CurrentPageBackColor = value; }
        }
        /// <summary>
        /// 設定或取得分頁箭頭的文字顏色 (CSS 屬性名稱為 color)。
        /// </summary>
        public Color ArrowForeColor
        {
            get { return this._ArrowForeColor; }
            set { this._ArrowForeColor = value; }
        }
        /// <summary>
        /// 設定或取得分頁箭頭的背景顏色 (CSS 屬性名稱為 background-color)。
        /// </summary>
        public Color ArrowBackColor
        {
            get { return this._ArrowBackColor; }
            set { this._ArrowBackColor = value; }
        }
        /// <summary>
        /// 設定或取得分頁三個小點的文字顏色 (CSS 屬性名稱為 color)。
        /// </summary>
        public Color DotForeColor
        {
            get { return this._DotForeColor; }
            set { this._DotForeColor = value; }
        }
        /// <summary>
        /// 設定或取得分頁三個小點的背景顏色 (CSS 屬性名稱為 background-color)。
        /// </summary>
        public Color DotBackColor
        {
            get { return this._DotBackColor; }
            set { this._DotBackColor = value; }
        }
        /// <summary>
        /// 傳入查詢資料庫的 SQL 指令, 會自動執行以設定資料「總筆數」 (不是頁數), 並計算關聯屬性。
        /// </summary>
        /// <param name="sql">SQL 指令。</param>
        public void SetRecordCount(string sql)
        {
            // Reads the first column of the first row and casts it to int, so the query must
            // return a single integer count in that cell.
            this.RecordCount = (int)CtrlDB.ExecQuery(sql).Rows[0][0];
        }
        /// <summary>
        /// 傳入查詢資料庫的 SQL 程式, 會自動執行以設定資料「總筆數」 (不是頁數), 並計算關聯屬性。
        /// </summary>
        /// <param name="prog">SQL 程式。</param>
        public void SetRecordCount(SQLScript prog)
        {
            this.RecordCount = (int)CtrlDB.ExecQuery(prog).Rows[0][0];
        }
        private int GetTotalPageCount()
        {
            // Ceiling division. Example: 25 records at 10 per page give 2 + 1 = 3 pages, while 20
            // records give 2 + 0 = 2. PageSize must be set before this runs.
            return (this.RecordCount / this.PageSize) + ((this.RecordCount % this.PageSize) > 0 ? 1 : 0);
        }
        /// <summary>
        /// 建立子控制項。
        /// </summary>
        protected override void CreateChildControls()
        {
            // With no records no table is added, so the control renders nothing.
            if (RecordCount == 0)
                return;

            if (this.PageName == null) this.PageName = CtrlPage.CurrentPageName;

            //---- 以下為建構分頁顯示的清單

            int every_count_end = 2;//每次從中間頁碼的前後顯示多少個, 預設為前後2個
            // When the window starts at page 1 it shows pages 1 to 5, or every page if there are
            // five or fewer.
            int every_end = 5;//最後頁數超過此數目就分段顯示, 反之就全部顯示

            //總頁數
            int total_page = this.GetTotalPageCount();
            //起始頁碼
            int begin_page = 0;
            //結束頁碼
            int end_page = 0;

            // Example: current page 3 of 10 gives 3 - 2 = 1, so pages 1 to 5 are shown.
            if (this.CurrentPageIndex - every_count_end <= 1)
            {
                begin_page = 1;
                if (total_page > every_end)
                    end_page = every_end;
                else
                    end_page = total_page;
            }
            else if (this.CurrentPageIndex - every_count_end > 1)
            {
                // Example: current page 6 of 10 shows pages 4 to 8, two on each side.
                begin_page = this.CurrentPageIndex - every_count_end;
                if (!(this.CurrentPageIndex + every_count_end > total_page))
                {
                    end_page = this.CurrentPageIndex + every_count_end;
                }
                else
                {
                    // Near the end the window is pulled back so it still spans five pages.
                    end_page = total_page;
                    // Example: current page 9 of 10 starts at 7, then 7 + (10 - 11) = 6, giving
                    // pages 6 to 10.
                    begin_page += (total_page - (this.CurrentPageIndex + every_count_end));
                    // Stops the shift from leaving a page 0 or below.
                    if (begin_page < 1) begin_page = 1;
                }
            }

            // Keyed by page number so the later checks can tell whether page 1 and the last page
            // are already inside the window.
            SortedList<int, HtmlTableCell> cells = new SortedList<int, HtmlTableCell>();

            HtmlTable htmlTable = new HtmlTable();
            HtmlTableRow htmlTableRow = new HtmlTableRow();
            HtmlTableCell htmlTableCell = null;
            HtmlAnchor htmlAnchor = null;
            WELDAZO.Controller.WebParam wp = null;


            htmlTable.Attributes.Add("class", this.CssClass);

            //中間的流水號
            for (int i = begin_page; i <= end_page; i++)
            {
                // The current page is shown as plain text with class "current"; every other page
                // gets a link.
                htmlTableCell = new HtmlTableCell();

                //加上樣式
                if (i == this.CurrentPageIndex)
                {
                    htmlTableCell.Attributes.Add("class", "current");
                    if (this.CurrentPageForeColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.Color, System.Drawing.ColorTranslator.ToHtml(this.CurrentPageForeColor));
                    if (this.CurrentPageBackColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this.CurrentPageBackColor));
                    htmlTableCell.InnerText = i.ToString();
                }
                else
                {
                    htmlAnchor = new HtmlAnchor();
                    wp = new WELDAZO.Controller.WebParam();
                    wp.UseCurrent();
                    wp.Add(this._paramName, i.ToString());
                    // The link targets PageName, with the WebParam's string form as the query.
                    htmlAnchor.HRef = string.Format("{0}?{1}", this.PageName, wp);
                    htmlAnchor.InnerHtml = i.ToString();
                    if (this.PageForeColor != Color.Empty) htmlAnchor.Style.Add(HtmlTextWriterStyle.Color, System.Drawing.ColorTranslator.ToHtml(this.PageForeColor));
                    if (this.PageBackColor != Color.Empty) htmlAnchor.Style.Add(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this.PageBackColor));
                    htmlTableCell.Controls.Add(htmlAnchor);
                }
                htmlTableRow.Cells.Add(htmlTableCell);
                // Only window pages are recorded here; the first-page and last-page links added
                // later are not.
                cells.Add(i, htmlTableCell);
            }

            //上一頁
            if (this.CurrentPageIndex != 1)
            {
                // The previous arrow is added only when not on page 1, pointing to the current
                // page minus 1.
                htmlAnchor = new HtmlAnchor();
                wp = new WELDAZO.Controller.WebParam();
                wp.UseCurrent();
                wp.Add(this._paramName, (this.CurrentPageIndex - 1).ToString());
                htmlAnchor.HRef = string.Format("{0}?{1}", this.PageName, wp);
                htmlAnchor.InnerHtml = this.MovePreviousText;
                htmlAnchor.Attributes.Add("title", this.MovePreviousTextTitle);
                htmlTableCell = new HtmlTableCell();
                htmlTableCell.Attributes.Add("class", "arrow");
                if (this.ArrowForeColor != Color.Empty) htmlAnchor.Style.Add(HtmlTextWriterStyle.Color, System.Drawing.ColorTranslator.ToHtml(this.ArrowForeColor));
                if (this.ArrowBackColor != Color.Empty) htmlAnchor.Style.Add(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this.ArrowBackColor));
                htmlTableCell.Controls.Add(htmlAnchor);
                // Inserted at index 0, so it comes before the window numbers.
                htmlTableRow.Cells.Insert(0, htmlTableCell);
            }

            //數字前輸出 ... 及最前頁碼
            if (!cells.ContainsKey(1))
            {
                // Both cells are inserted at index 0, in the order dot then "1", so "1" ends up
                // first. Example: page 6 of 10 renders as 1 ... « 4 5 6 7 8 » ... 10.
                htmlTableCell = new HtmlTableCell();
                htmlTableCell.Attributes.Add("class", "dot");
                htmlTableCell.InnerHtml = "...";
                if (this.DotForeColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.Color, System.Drawing.ColorTranslator.ToHtml(this.DotForeColor));
                if (this.DotBackColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this.DotBackColor));
                htmlTableRow.Cells.Insert(0, htmlTableCell);

                htmlAnchor = new HtmlAnchor();
                wp = new WELDAZO.Controller.WebParam();
                wp.UseCurrent();
                wp.Add(this._paramName, "1");
                htmlAnchor.HRef = string.Format("{0}?{1}", this.PageName, wp);
                htmlAnchor.InnerHtml = "1";
                htmlTableCell = new HtmlTableCell();
                htmlTableCell.Controls.Add(htmlAnchor);
                htmlTableRow.Cells.Insert(0, htmlTableCell);
            }


            //下一頁
            if (this.CurrentPageIndex < total_page)
            {
                // The next arrow is added only while the current page is below the total page
                // count.
                htmlAnchor = new HtmlAnchor();
                wp = new WELDAZO.Controller.WebParam();
                wp.UseCurrent();
                wp.Add(this._paramName, (this.CurrentPageIndex + 1).ToString());
                htmlAnchor.HRef = string.Format("{0}?{1}", this.PageName, wp);
                htmlAnchor.InnerHtml = this.MoveNextText;
                htmlAnchor.Attributes.Add("title", this.MoveNextTextTitle);
                htmlTableCell = new HtmlTableCell();
                htmlTableCell.Attributes.Add("class", "arrow");
                if (this.ArrowForeColor != Color.Empty) htmlAnchor.Style.Add(HtmlTextWriterStyle.Color, System.Drawing.ColorTranslator.ToHtml(this.ArrowForeColor));
                if (this.ArrowBackColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this.ArrowBackColor));
                htmlTableCell.Controls.Add(htmlAnchor);
                // Appended after the window numbers, so it precedes the trailing dot and last-page
                // cells.
                htmlTableRow.Cells.Add(htmlTableCell);
            }

            //數字結尾輸出 ... 及最後頁碼
            if (!cells.ContainsKey(total_page))
            {
                // When the last page is outside the window, a dot cell and then a link to the last
                // page are appended.
                htmlTableCell = new HtmlTableCell();
                htmlTableCell.Attributes.Add("class", "dot");
                htmlTableCell.InnerHtml = "...";
                if (this.DotForeColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.Color, System.Drawing.ColorTranslator.ToHtml(this.DotForeColor));
                if (this.DotBackColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this.DotBackColor));
                htmlTableRow.Cells.Add(htmlTableCell);

                htmlAnchor = new HtmlAnchor();
                wp = new WELDAZO.Controller.WebParam();
                wp.UseCurrent();
                wp.Add(this._paramName, total_page.ToString());
                htmlAnchor.HRef = string.Format("{0}?{1}", this.PageName, wp);
                htmlAnchor.InnerHtml = total_page.ToString();
                htmlTableCell = new HtmlTableCell();
                if (this.PageForeColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.Color, System.Drawing.ColorTranslator.ToHtml(this.PageForeColor));
                if (this.PageBackColor != Color.Empty) htmlTableCell.Style.Add(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this.PageBackColor));
                htmlTableCell.Controls.Add(htmlAnchor);
                htmlTableRow.Cells.Add(htmlTableCell);
            }

            htmlAnchor = new HtmlAnchor();
            // An anchor without an href that shows only the total record count.
            htmlAnchor.InnerHtml = "共 " + RecordCount + " 筆";
            htmlTableCell = new HtmlTableCell();
            htmlTableCell.Attributes.Add("class", "count");
            htmlTableCell.Controls.Add(htmlAnchor);
            htmlTableRow.Cells.Add(htmlTableCell);
            // The row is now complete: arrows, dots, page numbers and the count cell.
            htmlTable.Rows.Add(htmlTableRow);

            //---- 以下為 <td> 額外屬性的調整, 如背景色, 框線......

            foreach (HtmlControl cell in htmlTableRow.Controls)
            {
                // Control-level back color and border settings are applied to every cell, arrows,
                // dots and count included.
                htmlTableCell = cell as HtmlTableCell;

                if (this.BackColor != Color.Empty)
                    htmlTableCell.Style.Add(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this.BackColor));

                // The unit's numeric Value is written with "px" appended.
                if (this.BorderWidth != Unit.Empty)
                    htmlTableCell.Style.Add(HtmlTextWriterStyle.BorderWidth, this.BorderWidth.Value.ToString() + "px");

                if (this.BorderColor != Color.Empty)
                    htmlTableCell.Style.Add(HtmlTextWriterStyle.BorderColor, System.Drawing.ColorTranslator.ToHtml(this.BorderColor));
                
                // The enum name, such as Solid, is written as the CSS border-style value.
                if (this.BorderStyle != BorderStyle.NotSet)
                    htmlTableCell.Style.Add(HtmlTextWriterStyle.BorderStyle, this.BorderStyle.ToString());        
            }

            // The table is the only child control.
            this.Controls.Add(htmlTable);
        }
        /// <summary>
        /// 輸出控制項的 HTML, 但之前必須使用 CreateChildControls 方法來建立子控制項。
        /// </summary>
        /// <param name="writer">要寫出的 HTML Writer。</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Writes the children directly, so no outer element and none of the control's own
            // attributes reach the page.
            foreach (Control ctrl in this.Controls)
            {
                ctrl.RenderControl(writer);
            }
        }

        /// <summary>
        /// 輸出控制項的 HTML 起始標籤。
        /// </summary>
        /// <param name="writer">要寫出的 HTML Writer。</param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            //把 base.RenderBeginTag() 拿掉
        }
        /// <summary>
        /// 輸出控制項的 HTML 結束標籤。
        /// </summary>
        /// <param name="writer">要寫出的 HTML Writer。</param>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            //把 base.RenderEndTag() 拿掉
        }
        /// <summary>
        /// 分頁控制項不需要前景色。
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get
            {
                // Passed straight to the base; CreateChildControls never reads ForeColor, so
                // setting it changes nothing in the output.
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }
    }
}
