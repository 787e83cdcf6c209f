/*
 * Helpers that build, extend and read System.Data tables and turn their rows into web list items.
 * GenerateNewDataTable creates typed columns with zero or false defaults. The Add methods append
 * rows and number them from values already in the table. The Get methods read rows by index, or by
 * the SortNo1/SortNo2 pair, where a row with SortNo2 = 0 is a primary entry and its secondary rows
 * share its SortNo1. Several methods set RowFilter or Sort on the table's DefaultView, which other
 * code reading that view also sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

namespace WELDAZO.Controller
{
    /// <summary>
    /// Holds no state; every member is static and takes the table by ref, though none of them
    /// assigns a new table to it.
    /// </summary>
    public class CtrlDataTable
    {

        #region Constructor
        public CtrlDataTable()
        {
        }
        #endregion Constructor

        #region Private

        /// <summary>
        /// The next number is one more than the value in the last row by position, not the largest
        /// value in the column. If the last row holds 7, the new row gets 8, and an empty table
        /// starts at 1. A DBNull or non-numeric cell there makes int.Parse throw before any row is
        /// added.
        /// </summary>
        private static void _AddNewEmptyRowAndSetAutoIncreamentVal(ref DataTable dt, string columnName)
        {
            int maxval = 0;

            DataRow dr;
            if (dt.Rows.Count > 0)
            {
                //取最後一筆資料
                dr = dt.Rows[dt.Rows.Count - 1];
                maxval = int.Parse(dr[columnName].ToString());
            }

            maxval++;
            AddNewEmptyRow(ref dt);
            // Rows.Add appends, so the last index is the row just added.
            DataRow newdr = dt.Rows[dt.Rows.Count - 1];
            CtrlDataRow.SetVal(ref newdr, columnName, maxval);

        }

        #endregion Private

        #region Public
        /// <summary>
        /// NewRow takes the table's schema and column defaults, and the row is attached at once, so
        /// it appears in Rows with state Added.
        /// </summary>
        public static void AddNewEmptyRow(ref DataTable dt)
        {
            DataRow dr = dt.NewRow();
            dt.Rows.Add(dr);
        }

        public static void AddNewEmptyRowAndSetAutoIncreamentVal(ref DataTable dt, string AutoIncreamentColumnName)
        {
            _AddNewEmptyRowAndSetAutoIncreamentVal(ref dt, AutoIncreamentColumnName);
        }
        public static void AddNewEmptyRowAndSetAutoIncreamentVal(ref DataTable dt, Enum AutoIncreamentColumnName)
        {
            _AddNewEmptyRowAndSetAutoIncreamentVal(ref dt, AutoIncreamentColumnName.ToString());
        }
        /// <summary>
        /// For a primary row, SortNo1 becomes one more than the largest nonzero SortNo1 present, so
        /// rows 1, 2, 3 give 4. The argument is used only when no such row exists, so an empty
        /// table with SortNo1 = 0 gives 1. For a secondary row, SortNo1 is kept and SortNo2 becomes
        /// one more than the largest SortNo2 in that group, or 1 if the group is empty.
        /// </summary>
        public static void AddNewRowOfPrimaryAndSecondaryDataTable(ref DataTable dt, bool IsPrimary, int SortNo1)
        {
            int sortNo2 = 0;
            if (IsPrimary)
            {
                if (dt.Rows.Count > 0)
                {
                    // Filtering and sorting the view, then copying it with ToTable, gives a sorted
                    // snapshot whose last row holds the largest value; that copy is disposed once
                    // read.
                    dt.DefaultView.RowFilter = "SortNo1<>0";
                    dt.DefaultView.Sort = "SortNo1";
                    DataTable dt2 = dt.DefaultView.ToTable();
                    DataRow dr2 = GetLastRow(ref dt2);
                    if (null != dr2)
                    {
                        SortNo1 = int.Parse(CtrlDataRow.GetVal(ref dr2, "SortNo1"));
                    }
                    dt2.Dispose();
                    // Only the filter is cleared; the Sort set above stays on dt.DefaultView.
                    dt.DefaultView.RowFilter = string.Empty;
                }
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    dt.DefaultView.RowFilter = string.Format("SortNo1={0}", SortNo1);
                    dt.DefaultView.Sort = "SortNo2";
                    DataTable dt2 = dt.DefaultView.ToTable();
                    DataRow dr2 = GetLastRow(ref dt2);
                    if (null != dr2)
                    {
                        sortNo2 = int.Parse(CtrlDataRow.GetVal(ref dr2, "SortNo2"));
                    }
                    dt2.Dispose();
                    dt.DefaultView.RowFilter = string.Empty;
                }
            }

            // A primary row's SortNo2 is not set, so it takes the column default. That default is
            // 0 for integer columns made by GenerateNewDataTable, and
            // GetPrimaryRowOfPrimaryAndSecondaryDataTable looks for that 0.
            AddNewEmptyRow(ref dt);
            DataRow dr = GetLastRow(ref dt);
            if (null != dr)
            {
                if (IsPrimary)
                {
                    CtrlDataRow.SetVal(ref dr, "SortNo1", SortNo1 + 1);
                }
                else
                {
                    CtrlDataRow.SetVal(ref dr, "SortNo1", SortNo1);
                    CtrlDataRow.SetVal(ref dr, "SortNo2", sortNo2 + 1);
                }
            }

        }


        /// <summary>
        /// 依據 NameValueCollection 來決定 column name，資料型別
        /// </summary>
        /// <param name="ColumnNames"></param>
        /// <returns></returns>
        public static DataTable GenerateNewDataTable(ColumnNameList ColumnNames)
        {
            // Column names and types come from ColumnNameList in its order. Numeric and bool
            // columns default to 0 or false, so rows from NewRow hold usable values; every other
            // type defaults to DBNull.
            DataTable dt = new DataTable();
            KeyValuePair<string, System.Type>[] columnTypes = ColumnNames.GetColumnNameList();
            List<DataColumn> columnList = new List<DataColumn>();
            foreach (KeyValuePair<string, System.Type> k in columnTypes)
            {
                DataColumn dc = new DataColumn(k.Key, k.Value);

                object defValue = DBNull.Value;
                // ReferenceEquals compares exact Type objects, so only these six types get a
                // non-null default; byte, float and any other type keep DBNull.
                if (object.ReferenceEquals(dc.DataType, typeof(bool)))
                    defValue = false;
                else if (object.ReferenceEquals(dc.DataType, typeof(short)))
                    defValue = 0;
                else if (object.ReferenceEquals(dc.DataType, typeof(int)))
                    defValue = 0;
                else if (object.ReferenceEquals(dc.DataType, typeof(long)))
                    defValue = 0;
                else if (object.ReferenceEquals(dc.DataType, typeof(decimal)))
                    defValue = 0;
                else if (object.ReferenceEquals(dc.DataType, typeof(double)))
                    defValue = 0;

                dc.DefaultValue = defValue;

                columnList.Add(dc);
            }

            // A repeated column name makes AddRange throw.
            dt.Columns.AddRange(columnList.ToArray());

            return dt;
        }

        /// <summary>
        /// 依據 ComparisonTable物件的內容 來決定 column name, 資料型別
        /// </summary>
        /// <param name="ComparisonTableObject"></param>
        /// <returns></returns>
        public static DataTable GenerateNewDataTable(ComparisonTable ComparisonTableObject)
        {
            // Same as the ColumnNameList overload, except that names and types come from each
            // ComparisonTableObject in array order.
            DataTable dt = new DataTable();
            ComparisonTableObject[] arrComparisonTable = ComparisonTableObject.ToArray();
            List<DataColumn> columnList = new List<DataColumn>();
            foreach (ComparisonTableObject o in arrComparisonTable)
            {
                DataColumn dc = new DataColumn(o.ColumnName, o.Type);

                object defValue = DBNull.Value;
                if (object.ReferenceEquals(dc.DataType, typeof(bool)))
                    defValue = false;
                else if (object.ReferenceEquals(dc.DataType, typeof(short)))
                    defValue = 0;
                else if (object.ReferenceEquals(dc.DataType, typeof(int)))
                    defValue = 0;
                else if (object.ReferenceEquals(dc.DataType, typeof(long)))
                    defValue = 0;
                else if (object.ReferenceEquals(dc.DataType, typeof(decimal)))
                    defValue = 0;
                else if (object.ReferenceEquals(dc.DataType, typeof(double)))
                    defValue = 0;
                dc.DefaultValue = defValue;

                columnList.Add(dc);
            }

            dt.Columns.AddRange(columnList.ToArray());

            return dt;
        }

        public static void AddRow(ref DataTable dt, DataRow dr)
        {
            dt.Rows.Add(dr);
        }

        public static void AddColumn(ref DataTable dt, DataColumn dc)
        {
            dt.Columns.Add(dc);
        }

        public static DataRow GetRow(ref DataTable dt, int rowindex)
        {
            // An index at or past the row count gives null instead of throwing.
            if (rowindex < dt.Rows.Count)
            {
                return dt.Rows[rowindex];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Last by position in Rows, which is the most recently added row unless rows were inserted
        /// elsewhere; an empty table gives null.
        /// </summary>
        public static DataRow GetLastRow(ref DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[dt.Rows.Count - 1];
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Finds the row with the given SortNo1 and SortNo2 = 0. The row comes from a ToTable copy,
        /// so edits to it do not reach dt. The filter stays on dt.DefaultView after the call, and
        /// null is returned when nothing matches.
        /// </summary>
        public static DataRow GetPrimaryRowOfPrimaryAndSecondaryDataTable(ref DataTable dt, int SortNo1)
        {
            dt.DefaultView.RowFilter = string.Format("SortNo1={0} AND SortNo2=0", SortNo1);
            DataTable dt2 = dt.DefaultView.ToTable();
            if (dt2.Rows.Count > 0)
            {
                return dt2.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The enum member's name is used as the column name; an index past the end gives null.
        /// </summary>
        public static object GetColumnVal(ref DataTable dt, int rowindex, Enum ColumnName)
        {
            if (rowindex < dt.Rows.Count)
            {
                return dt.Rows[rowindex][ColumnName.ToString()];
            }
            else
            {
                return null;
            }
        }
        public static object GetColumnVal(ref DataTable dt, int rowindex, string ColumnName)
        {
            if (rowindex < dt.Rows.Count)
            {
                return dt.Rows[rowindex][ColumnName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// foreach iteration variables can't be passed by ref, so each row is copied into a local
        /// first. One ListItem is made per row, in table order, with text and value read by column
        /// index.
        /// </summary>
        public static ListItem[] ToListItem(ref DataTable dt, int TextFieldIndex, int ValueFieldIndex)
        {
            List<ListItem> itemList = new List<ListItem>();
            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = dr;
                itemList.Add(new ListItem(CtrlDataRow.GetValByIndex(ref row, TextFieldIndex), CtrlDataRow.GetValByIndex(ref row, ValueFieldIndex)));
            }

            return itemList.ToArray();
        }

        public static ListItem[] ToListItem(ref DataTable dt, string TextFieldName, string ValueFieldName)
        {
            List<ListItem> itemList = new List<ListItem>();
            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = dr;
                itemList.Add(new ListItem(CtrlDataRow.GetVal(ref row, TextFieldName), CtrlDataRow.GetVal(ref row, ValueFieldName)));
            }

            return itemList.ToArray();
        }

        /// <summary>
        /// Select returns an array first, so every matching row is imported before any is removed,
        /// and removing from dtSrc doesn't disturb the loop. Rows.Remove takes rows out entirely
        /// rather than marking them Deleted.
        /// </summary>
        public static void ImportDataRowWithConstraint(ref DataTable dtSrc, string filterExpression, ref DataTable dtDes, bool IsRemoveImportSourceData)
        {
            DataRow[] drSelectSrc = dtSrc.Select(filterExpression);
            if (drSelectSrc.Length > 0)
            {
                foreach (DataRow dr in drSelectSrc)
                {
                    dtDes.ImportRow(dr);
                }

                if (IsRemoveImportSourceData)
                {
                    foreach (DataRow dr in drSelectSrc)
                    {
                        dtSrc.Rows.Remove(dr);
                    }
                }
            }
        }

        /// <summary>
        /// 轉換成讓xss無法執行的DataTable
        /// </summary>
        /// <param name="SourceTable"></param>
        /// <returns></returns>
        public static DataTable GetSafeDataTableAvoidXSS(ref DataTable SourceTable)
        {
            // Copy leaves SourceTable untouched; only the copy is encoded.
            DataTable oTable = SourceTable.Copy();
            foreach (DataColumn oCol in oTable.Columns)
            {
                //只有string的會被轉換
                if (oCol.DataType.Name == typeof(string).Name)
                {
                    // Encoded text can be longer than the original and the column may be
                    // read-only, so it is made writable, with no length limit, before values are
                    // set.
                    oCol.ReadOnly = false;
                    oCol.MaxLength = -1;

                    DataRow[] drs = oTable.Select(oCol.ColumnName + " <> NULL OR LEN(TRIM(" + oCol.ColumnName + ")) > 0");

                    foreach (DataRow odr in drs)
                    {
                        //轉換的結果是&lt;script&gt;alert(&#39;test&#39;)&lt;/script&gt;
                        odr[oCol.ColumnName] = HttpUtility.HtmlEncode(odr[oCol.ColumnName].ToString());
                    }
                }
            }

            // AcceptChanges makes the encoded values the rows' original values, so the returned
            // copy reports no pending changes.
            oTable.AcceptChanges();
            return oTable;
        }
        #endregion Public
    }
}
