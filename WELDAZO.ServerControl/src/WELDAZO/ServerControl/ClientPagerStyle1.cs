/*
 * Renders a numbered pager as a single-row HTML table for RecordCount rows split into pages of
 * PageSize. CreateChildControls picks a window of at most five page numbers around
 * CurrentPageIndex and marks the current page. It then surrounds that window with previous and
 * next arrows and, when page 1 or the last page falls outside it, a link to that page plus an
 * ellipsis cell. RecordCount and PageSize have to be set before the child controls are built,
 * either directly or through SetRecordCount. BeginRowID and EndRowID turn the current page into
 * the 1-based row range a query should fetch.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WELDAZO.ServerControl
{
    [ToolboxData("<{0}:ClientPagerStyle1 runat=server PageSize=10></{0}:ClientPagerStyle1>")]
    [System.ComponentModel.Description("自訂的分頁控制項。")]
    public class ClientPagerStyle1 : CompositeControl
    {
        #region Default Control
        /// <summary>
        /// Class written onto the rendered table; CssClass reads and writes this field instead of
        /// the base WebControl style, so this default applies when no CssClass is given.
        /// </summary>
        private string _pagerCss = "PagerStyle1";

        /// <summary>
        /// Query-string name the page number is added under for each page, arrow and first/last
        /// link.
        /// </summary>
        private string _paramName = "page";
        private string _movePreviousTextTitle = "上一頁";
        private string _moveNextTextTitle = "下一頁";
        /// <summary>
        /// HTML entities, written through InnerHtml, so they show as guillemet arrows rather than
        /// as literal text.
        /// </summary>
        private string _movePreviousText = "&laquo;";
        private string _moveNextText = "&raquo;";

        /// <summary>
        /// -1 marks a page size that was never set; BeginRowID and EndRowID throw while it holds.
        /// </summary>
        private int _pagesize = -1;
        private string _pagename = string.Empty;
        /// <summary>
        /// 1-based; the setter clamps zero and negative values to 1 but sets no upper limit, so an
        /// index past the last page is kept as given.
        /// </summary>
        private int _currentpageindex = 1;

        public override string CssClass
        {
            get
            {
                return _pagerCss;
            }
            set
            {
                _pagerCss = value;
            }
        }
        public string MovePreviousText
        {
            get
            {
                return _movePreviousText;
            }
            set
            {
                _movePreviousText = value;
            }
        }
        public string MovePreviousTextTitle
        {
            get
            {
                return _movePreviousTextTitle;
            }
            set
            {
                _movePreviousTextTitle = value;
            }
        }
        public string MoveNextText
        {
            get
            {
                return _moveNextText;
            }
            set
            {
                _moveNextText = value;
            }
        }
        public string MoveNextTextTitle
        {
            get
            {
                return _moveNextTextTitle;
            }
            set
            {
                _moveNextTextTitle = value;
            }
        }
        public string PageIndexParameterName
        {
            get
            {
                return _paramName;
            }
            set
            {
                _paramName = value;
            }
        }
        public int CurrentPageIndex
        {
            get
            {
                return _currentpageindex;
            }
            set
            {
                if (value <= 0)
                    _currentpageindex = 1;
                else
                    _currentpageindex = value;
            }
        }
        public int PageSize
        {
            get
            {
                return _pagesize;
            }
            set
            {
                _pagesize = value;
            }
        }
        public int RecordCount
        {
            get;
            set;
        }
        /// <summary>
        /// When no name was set and the current URL has a query string, returns the URL up to the
        /// '?'; otherwise returns the stored value, which is empty when nothing was set and the URL
        /// has no query.
        /// </summary>
        public string PageName
        {
            get
            {
                if (_pagename.Length == 0)
                {
                    string absoluteUri = Controller.CtrlPage.AbsoluteUri;
                    int PosIndex = absoluteUri.IndexOf("?");
                    if ( PosIndex > -1 )
                        return absoluteUri.Substring(0, PosIndex);
                }

                return _pagename;
            }
            set
            {
                _pagename = value;
            }
        }
        #endregion

        #region Property

        /// <summary>
        /// 頁碼的基底序碼
        /// </summary>
        public int BeginRowID
        {
            get
            {
                if (this.PageSize == -1)
                {
                    throw new Exception("在執行 BeginRowID 前必須指定每頁顯示的資料筆數。");
                }

                // Rows are numbered from 1: page 3 with PageSize 10 gives 30 - 9 = 21 here and 30
                // from EndRowID; neither is clipped to RecordCount, so the last page's range can
                // run past the final row.
                return (this.CurrentPageIndex * this.PageSize) - (this.PageSize - 1);
            }
        }

        /// <summary>
        /// 頁碼的最後序碼
        /// </summary>
        public int EndRowID
        {
            get
            {
                if (this.PageSize == -1)
                {
                    throw new Exception("在執行 EndRowID 前必須指定每頁顯示的資料筆數。");
                }

                return (this.CurrentPageIndex * this.PageSize);
            }
        }

        #endregion

        #region Method
        public void SetRecordCount(string sql)
        {
            // Takes the first column of the first row of the result as the count; that cell must
            // hold a boxed int for the cast to succeed, and a result with no rows throws.
            RecordCount = (int)WELDAZO.Controller.CtrlDB.ExecQuery(sql).Rows[0][0];
        }
        public void SetRecordCount(WELDAZO.Controller.SQLScript prog)
        {
            // Same as the string overload, for a prepared SQLScript.
            RecordCount = (int)WELDAZO.Controller.CtrlDB.ExecQuery(prog).Rows[0][0];
        }

        private int GetTotalPageCount()
        {
            // Ceiling division: 25 rows at 10 per page gives 2 + 1 = 3 pages, while 20 rows gives
            // exactly 2.
            return (RecordCount / PageSize) + ((RecordCount % PageSize) > 0 ? 1 : 0);
        }
        #endregion

        #region Layout
        protected override void CreateChildControls()
        {
            // With no rows nothing is built, so the control renders no markup at all.
            if (this.RecordCount == 0)
                return;

            if (PageName == null)
                PageName = Controller.CtrlPage.CurrentPageName;

            // diffCount pages are shown on each side of the current one, and pagerCount is the
            // window width, 2 + 1 + 2 = 5.
            int diffCount = 2;
            int pagerCount = 5;
            int totalPageCount = GetTotalPageCount();
            int pageStart = 0;
            int pageEnd = 0;

            // Near the start the window is pinned to 1..5, or to 1..totalPageCount when there are
            // fewer pages; page 2 of 10 gives 1..5.
            if ((CurrentPageIndex - diffCount) <= 1) //如果CurrentPageIndex在第 1~3 頁
            {
                pageStart = 1;

                if (totalPageCount > pagerCount)
                    pageEnd = pagerCount;
                else
                    pageEnd = totalPageCount;
            }
            else if ((CurrentPageIndex - diffCount) > 1) //如果CurrentPageIndex在第 3 頁之後
            {
                pageStart = CurrentPageIndex - diffCount;
                // Otherwise the window is centred; if it would pass the last page it ends there
                // and the start slides left by the overshoot, e.g. page 9 of 10: start 7, end 11
                // is cut to 10, and start becomes 7 + (10 - 11) = 6, giving 6..10.
                if ((CurrentPageIndex + diffCount) <= totalPageCount)
                    pageEnd = CurrentPageIndex + diffCount;
                else
                {
                    pageEnd = totalPageCount;
                    pageStart += totalPageCount - (CurrentPageIndex + diffCount);

                    // The shift can reach 0 or below when there are only a few pages, so the start
                    // is raised back to page 1.
                    if (pageStart < 1)
                        pageStart = 1;
                }
            }

            // Keyed by page number, it records which pages the window holds so the first-page and
            // last-page checks below can test for them.
            SortedList<int, HtmlTableCell> cells = new SortedList<int,HtmlTableCell>();
            
            HtmlTable tbl = new HtmlTable();
            HtmlTableRow tblRow = new HtmlTableRow();

            HtmlTableCell tblCell = null;

            HtmlAnchor pageLink = null;
            Controller.WebParam p = null;

            tbl.Attributes.Add("class", CssClass);
            // The current page is plain text with the 'current' class; every other page in the
            // window gets an anchor showing its number.
            for (int pageIndex = pageStart; pageIndex <= pageEnd; pageIndex++)
            {
                tblCell = new HtmlTableCell();
                if (pageIndex == CurrentPageIndex)
                {
                    tblCell.Attributes.Add("class", "current");
                    tblCell.InnerText = pageIndex.ToString();
                }
                else
                {
                    pageLink = new HtmlAnchor();
                    p = new Controller.WebParam();
                    p.UseCurrent();
                    p.Add(_paramName, pageIndex.ToString());

                    pageLink.InnerHtml = pageIndex.ToString();
                    tblCell.Controls.Add(pageLink);
                }

                tblRow.Cells.Add(tblCell);
                cells.Add(pageIndex, tblCell);
            }

            // Each insert at index 0 goes in front of the cells already there, so the order is
            // built backwards: the previous arrow lands before the window, then the ellipsis and
            // then the page-1 link land before it, giving 1, ..., «, window.
            if (CurrentPageIndex != 1) //如果現在不是在第一頁
            {
                pageLink = new HtmlAnchor();
                p = new Controller.WebParam();
                p.UseCurrent();
                p.Add(_paramName, (CurrentPageIndex - 1).ToString());
                
                pageLink.InnerHtml = MovePreviousText;
                pageLink.Attributes.Add("title", MovePreviousTextTitle);
                pageLink.Attributes.Add("mode", "prev");

                tblCell = new HtmlTableCell();
                tblCell.Attributes.Add("class", "arrow");
                tblCell.Controls.Add(pageLink);
                
                tblRow.Cells.Insert(0, tblCell);
            }

            // Whenever page 1 is outside the window, an ellipsis and then a link to page 1 are put
            // in front of the row.
            if (!cells.ContainsKey(1))
            {
                tblCell = new HtmlTableCell();
                tblCell.Attributes.Add("class", "dot");
                tblCell.InnerHtml = "...";
                tblRow.Cells.Insert(0, tblCell);

                pageLink = new HtmlAnchor();
                p = new Controller.WebParam();
                p.UseCurrent();
                p.Add(_paramName, "1");

                pageLink.InnerHtml = "1";

                tblCell = new HtmlTableCell();
                tblCell.Controls.Add(pageLink);
                tblRow.Cells.Insert(0, tblCell);                
            }

            // Appended right after the window, so when the last-page cells are also added the row
            // ends window, », ..., last.
            if (CurrentPageIndex < totalPageCount) //如果現不在的最後一頁
            {
                pageLink = new HtmlAnchor();
                p = new Controller.WebParam();
                p.UseCurrent();
                p.Add(_paramName, (CurrentPageIndex + 1).ToString());
                
                pageLink.InnerHtml = MoveNextText;
                pageLink.Attributes.Add("title", MoveNextTextTitle);
                pageLink.Attributes.Add("mode", "next");

                tblCell = new HtmlTableCell();
                tblCell.Attributes.Add("class", "arrow");
                tblCell.Controls.Add(pageLink);

                tblRow.Cells.Add(tblCell);
            }

            // When the window stops short of the last page, an ellipsis and a link to that page
            // close the row.
            if (!cells.ContainsKey(totalPageCount))
            {
                tblCell = new HtmlTableCell();
                tblCell.Attributes.Add("class", "dot");
                tblCell.InnerHtml = "...";
                tblRow.Cells.Add(tblCell);

                pageLink = new HtmlAnchor();
                p = new Controller.WebParam();
                p.UseCurrent();
                p.Add(_paramName, totalPageCount.ToString());

                pageLink.InnerHtml = totalPageCount.ToString();

                tblCell = new HtmlTableCell();
                tblCell.Controls.Add(pageLink);

                tblRow.Cells.Add(tblCell);
            }

            tbl.Rows.Add(tblRow);

            // Record count, page count and page size are exposed as attributes on the table
            // element.
            tbl.Attributes.Add("count", RecordCount.ToString());
            tbl.Attributes.Add("pages", totalPageCount.ToString());
            tbl.Attributes.Add("size", PageSize.ToString());

            this.Controls.Add( tbl );
        }

        /// <summary>
        /// Writes only the child table, so no wrapping element from the base class appears; the
        /// empty RenderBeginTag and RenderEndTag keep it that way on any path that calls them.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            foreach (Control c in this.Controls)
                c.RenderControl(writer);
        }


        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }
        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }
        #endregion

    }
}
