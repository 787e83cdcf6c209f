/*
 * Static helpers that read and write DataRow cells by column name, by an enum member's name or by
 * column index, converting values according to the column's DataType. Every write goes through
 * _SetVal. The first write that reaches a table adds an "__#Ori#" copy of each primary key column,
 * holding the current key values. Each write also marks the matching row of a "Copy_<table>" table
 * in the same DataSet with "1" under the written column. CtrlSQLPack.GetUpdateSQLPack later reads
 * both to build its WHERE clause and to limit its SET list. Reads go through GetValForText, which
 * returns an empty string for a null cell or an unknown column, or GetValForObject, which returns
 * DBNull, or 0 for a null numeric cell.
 */
using System;
using System.Text;
using System.Data;
using System.Web.UI;
using System.Web;
using Microsoft.VisualBasic;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 資料列控制類別
    /// </summary>
    public class CtrlDataRow
    {
        #region Event's
        /// <summary>
        /// 設定指定的資料列資料欄位值
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">資料欄位名稱</param>
        /// <param name="val">資料值</param>
        private static void _SetVal(ref DataRow dr, ref string ColumnName, object val)
        {
            // A null value, or a value that fails its type check, ends at the bottom and stores
            // DBNull; an unknown column ends there too, where the indexer throws.
            if (val != null)
            {
                if (dr.Table.Columns.Contains(ColumnName))
                {
                    #region 紀錄唯一鍵值的原始值
                    // Only the state of the row being written is checked, but the key copy below
                    // fills every row of the table. A detached row skips it.
                    if (dr.RowState == DataRowState.Unchanged ||
                        dr.RowState == DataRowState.Modified ||
                        dr.RowState == DataRowState.Added)
                    {
                        // The extended property marks the table so the "__#Ori#" columns are added
                        // only once. Without it, the next write would call Columns.Add with a name
                        // that already exists, which throws.
                        if (!dr.Table.ExtendedProperties.ContainsKey("IsAddOringnalPrimaryKeyColumn"))
                        {
                            DataTable Tbl = dr.Table;
                            foreach (DataColumn _PrimaryKeyColumn in dr.Table.PrimaryKey)
                            {
                                // For example, key column "ID" gets a sibling column "ID__#Ori#"
                                // of the same type. CtrlSQLPack leaves such columns out of INSERT
                                // and SET and uses them in the UPDATE WHERE clause.
                                string _OriginalPrimaryKey = _PrimaryKeyColumn.ColumnName + "__#Ori#";
                                Tbl.Columns.Add(_OriginalPrimaryKey, _PrimaryKeyColumn.DataType);
                                // The copy is taken before the new value is written below, so it
                                // holds the key as it was before this call. Later writes don't
                                // refresh it, and rows added after the flag is set are not filled
                                // here.
                                foreach (DataRow r in Tbl.Rows)
                                {
                                    // A deleted row's values cannot be read; its delete takes the
                                    // key from the row's original version.
                                    if (r.RowState == DataRowState.Deleted) continue;
                                    r[_OriginalPrimaryKey] = r[_PrimaryKeyColumn.ColumnName];
                                }
                            }
                            dr.Table.ExtendedProperties.Add("IsAddOringnalPrimaryKeyColumn", "1");
                        }
                    }
                    #endregion
                    // Clearing ReadOnly lets this method write to a read-only column instead of
                    // throwing.
                    if (dr.Table.Columns[ColumnName].ReadOnly)
                        dr.Table.Columns[ColumnName].ReadOnly = false;
                    //異動表身
                    DataSet _ds = dr.Table.DataSet;
                    if (_ds != null)
                    {
                        // The "Copy_" table serves as a change map. Its row with the same key
                        // values gets "1" in the column of the same name. GetUpdateSQLPack then
                        // keeps only the marked columns in SET.
                        if (_ds.Tables.Contains("Copy_" + dr.Table.TableName))
                        {
                            DataTable _copy = _ds.Tables["Copy_" + dr.Table.TableName];
                            StringOf _strFilter = new StringOf(" AND ");
                            foreach (DataColumn dataColumn in _copy.PrimaryKey)
                            {
                                // The filter uses the row's current key values, with single quotes
                                // doubled. For example, keys ID=5 and No=A'1 give "ID='5' AND
                                // No='A''1'".
                                _strFilter.Add(string.Format("{0}='{1}'", dataColumn.ColumnName, dr[dataColumn.ColumnName].ToString().Replace("'", "''")));
                            }
                            // Any exception during the lookup or the mark is swallowed, so the
                            // value is still written to dr. One example is a copy table without a
                            // column of this name, where Columns[ColumnName] yields null.
                            try
                            {
                                DataRow[] _copyRows = _copy.Select(_strFilter.ToStringOf());
                                if (_copyRows.Length > 0)
                                {
                                    DataRow _copyRow = _copyRows[0];
                                    if (_copy.Columns[ColumnName].ReadOnly)
                                        _copy.Columns[ColumnName].ReadOnly = false;
                                    // Only the first matching copy row is marked. The mark is set
                                    // even when the new value equals the old one.
                                    _copyRow[ColumnName] = "1";
                                }
                            }
                            catch
                            {

                            }
                        }
                    }

                    // The switch dispatches on the CLR type name. A column of any unlisted type,
                    // such as Guid or Object, falls to the default case and gets DBNull whatever
                    // val holds.
                    switch (dr.Table.Columns[ColumnName].DataType.Name)
                    {
                        case "Int16":
                        case "Int32":
                        case "Int64":
                        case "UInt16":
                        case "UInt32":
                        case "UInt64":
                        case "Double":
                        case "Decimal":
                        case "Single":
                        case "Byte":
                        case "SByte":
                            // Numeric columns accept only non-empty values that
                            // Information.IsNumeric accepts and the column can store, such as
                            // no fraction for an integer column; anything else becomes DBNull.
                            if (val.ToString().Length > 0)
                            {
                                if (Information.IsNumeric(val))
                                {
                                    try { dr[ColumnName] = val; return; } catch (ArgumentException) { }
                                }
                            }
                            break;
                        case "Boolean":
                            // The value is stored as given, including DBNull. Text such as "true"
                            // is converted by the DataRow. A value it can't convert throws,
                            // because nothing here catches the exception.
                            dr[ColumnName] = val;
                            return;
                        case "Char":
                        case "String":
                            // val is not null at this point but may be DBNull.Value, which stores
                            // DBNull. An empty string is stored as an empty string.
                            if (val != DBNull.Value)
                            {
                                dr[ColumnName] = val.ToString();
                                return;
                            }
                            break;
                        case "DateTime":
                        case "TimeSpan":
                            if (val != DBNull.Value)
                            {
                                // Empty text stores DBNull instead of reaching Parse. A DateTime
                                // value passed in is also turned into text and parsed back, so its
                                // sub-second part is not kept.
                                if (val.ToString().Length > 0)
                                {
                                    // Text is parsed with DateTime.Parse, or TimeSpan.Parse for a
                                    // TimeSpan column, under the current culture; unparseable
                                    // text throws instead of storing DBNull.
                                    dr[ColumnName] = dr.Table.Columns[ColumnName].DataType == typeof(TimeSpan) ? (object)TimeSpan.Parse(val.ToString()) : DateTime.Parse(val.ToString());
                                    return;
                                }
                            }
                            break;
                        // A byte array is stored as given. Any other value type is left to the
                        // DataRow to convert, and it throws if it can't.
                        case "Byte[]":
                            if (val != DBNull.Value)
                            {
                                dr[ColumnName] = val;
                                return;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // Reached for a null value, an unsupported column type, or a value rejected above, and
            // it overwrites any earlier value. For an unknown column, the indexer throws here.
            dr[ColumnName] = DBNull.Value;
        }
        /// <summary>
        /// 東西類別的值(依類別)取得資料欄位值(Decimal、DateTime...) 
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">資料欄位名稱</param>
        /// <returns>object</returns>
        private static object GetValForObject(ref DataRow dr, ref string ColumnName)
        {
            // An unknown column returns DBNull instead of throwing.
            if (dr.Table.Columns.Contains(ColumnName))
            {
                switch (dr.Table.Columns[ColumnName].DataType.Name)
                {
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "UInt16":
                    case "UInt32":
                    case "UInt64":
                    case "Double":
                    case "Decimal":
                    case "Single":
                        // A null numeric cell returns a boxed Int32 0, not a value of the column's
                        // type. For example, a null Decimal column gives an int 0, and unboxing
                        // that result as decimal throws InvalidCastException.
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            return dr[ColumnName];
                        }
                        return 0;
                    // Boolean, Byte and SByte cells are returned as stored, so a null cell comes
                    // back as DBNull.
                    case "Boolean":
                        return dr[ColumnName];
                    case "Byte":
                    case "SByte":
                        return dr[ColumnName];
                    // Object columns are returned as their ToString text, and Char columns as a
                    // string rather than a char.
                    case "Char":
                    case "String":
                    case "Object":
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            return dr[ColumnName].ToString();
                        }
                        break;
                    case "DateTime":
                    case "TimeSpan":
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            // A TimeSpan column's value is returned as it is.
                            if (dr[ColumnName] is TimeSpan) return dr[ColumnName];
                            // Convert.ToDateTime returns a DateTime cell unchanged.
                            return Convert.ToDateTime(dr[ColumnName]);
                        }
                        break;
                    case "Byte[]":
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            return dr[ColumnName];
                        }
                        break;
                    // Any other column type, such as Guid, returns DBNull even when the cell holds
                    // a value.
                    default:
                        break;
                }
            }
            return DBNull.Value;
        }
        /// <summary>
        /// 東西類別的值(依類別)取得資料欄位值(文字型態)
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">資料欄位名稱</param>
        /// <returns>文字型態資料</returns>
        private static string GetValForText(ref DataRow dr, ref string ColumnName)
        {
            // Returns string.Empty for an unknown column, for a null cell, and for any unlisted
            // column type such as Byte[] or Guid.
            if (dr.Table.Columns.Contains(ColumnName))
            {
                switch (dr.Table.Columns[ColumnName].DataType.Name)
                {
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "UInt16":
                    case "UInt32":
                    case "UInt64":
                    case "Double":
                    case "Decimal":
                    case "Single":
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            // ToString uses the current culture, so the decimal separator in the
                            // result follows the server's culture.
                            return dr[ColumnName].ToString();
                        }
                        break;
                    case "Boolean":
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            return dr[ColumnName].ToString();
                        }
                        break;
                    case "Byte":
                    case "SByte":
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            return dr[ColumnName].ToString();
                        }
                        break;
                    case "Char":
                    case "String":
                    case "Object":
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            return dr[ColumnName].ToString();
                        }
                        break;
                    case "DateTime":
                    case "TimeSpan":
                        if (dr[ColumnName] != DBNull.Value)
                        {
                            // A TimeSpan cell uses its own ToString, for example "01:30:00". A
                            // DateTime cell is formatted by CtrlDateTime.GetString with
                            // DateTimeFormat.Default.
                            if (dr[ColumnName] is TimeSpan) return dr[ColumnName].ToString();
                            DateTime val = Convert.ToDateTime(dr[ColumnName]);
                            return CtrlDateTime.GetString(val, DateTimeFormat.Default);
                        }
                        break;
                    default:
                        break;
                }
            }
            return string.Empty;
        }
        #endregion

        #region Method's
        /// <summary>
        /// 設定指定的資料列資料欄位值
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">資料欄位名稱</param>
        /// <param name="val">資料值</param>
        public static void SetVal(ref DataRow dr, Enum ColumnName, object val)
        {
            // The enum member's name is used as the column name. For example, a member Qty writes
            // the column "Qty".
            string KeyField = ColumnName.ToString();
            _SetVal(ref dr, ref KeyField, val);
        }
        /// <summary>
        /// 設定指定的資料列資料欄位值
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">資料欄位名稱</param>
        /// <param name="val">資料值</param>
        public static void SetVal(ref DataRow dr, string ColumnName, object val)
        {
            _SetVal(ref dr, ref ColumnName, val);
        }
        /// <summary>
        /// 設定指定的目前資料列資料欄位值
        /// </summary>
        /// <param name="dt">資料表物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">資料欄位名稱</param>
        /// <param name="val">資料值</param>
        public static void SetValAtLastRow(ref DataTable dt, Enum ColumnName, object val)
        {
            // Writes to Rows[Count - 1], the last row in the collection. An empty table is left
            // untouched without error.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[dt.Rows.Count - 1];
                string KeyField = ColumnName.ToString();
                _SetVal(ref dr, ref KeyField, val);
            }
        }
        /// <summary>
        /// 設定指定的目前資料列資料欄位值
        /// </summary>
        /// <param name="dt">資料表物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">資料欄位名稱</param>
        /// <param name="val">資料值</param>
        public static void SetValAtLastRow(ref DataTable dt, string ColumnName, object val)
        {
            // Same last-row rule as the enum overload. An empty table does nothing.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[dt.Rows.Count - 1];
                _SetVal(ref dr, ref ColumnName, val);
            }
        }
        /// <summary>
        /// 取得資料列資料欄位值
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">欄位名稱</param>
        /// <returns>資料欄位值(文字型態)</returns>
        public static string GetVal(ref DataRow dr, Enum ColumnName)
        {
            string KeyValue = ColumnName.ToString();
            return GetValForText(ref dr, ref KeyValue);
        }
        /// <summary>
        /// 取得資料列資料欄位值
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">欄位名稱</param>
        /// <returns>資料欄位值(文字型態)</returns>
        public static string GetVal(ref DataRow dr, string ColumnName)
        {
            return GetValForText(ref dr, ref ColumnName);
        }
        /// <summary>
        /// 取得資料列資料欄位值
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnIndex">欄位索引</param>
        /// <returns>資料欄位值(文字型態)</returns>
        public static string GetValByIndex(ref DataRow dr, int ColumnIndex)
        {
            // An index out of range throws from Columns. Because the name comes from the table
            // itself, the column check in GetValForText always passes.
            string KeyField = dr.Table.Columns[ColumnIndex].ColumnName;
            return GetValForText(ref dr, ref KeyField);
        }
        /// <summary>
        /// 取得資料列資料欄位值(依類別)
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">欄位名稱</param>
        /// <returns>資料欄位值(類別型態)</returns>
        public static object GetObject(ref DataRow dr, Enum ColumnName)
        {
            string KeyValue = ColumnName.ToString();
            return GetValForObject(ref dr, ref KeyValue);
        }
        /// <summary>
        /// 取得資料列資料欄位值(依類別)
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnName">欄位名稱</param>
        /// <returns>資料欄位值(類別型態)</returns>
        public static object GetObject(ref DataRow dr, string ColumnName)
        {
            return GetValForObject(ref dr, ref ColumnName);
        }
        /// <summary>
        /// 取得資料列資料欄位值(依類別)
        /// </summary>
        /// <param name="dr">資料列物件，此為傳址參數，會直接異動</param>
        /// <param name="ColumnIndex">欄位索引</param>
        /// <returns>資料欄位值(類別型態)</returns>
        public static object GetObjectByIndex(ref DataRow dr, int ColumnIndex)
        {
            // As with GetValByIndex, the name comes from the table, so only a bad index can fail,
            // and it throws before GetValForObject runs.
            string KeyField = dr.Table.Columns[ColumnIndex].ColumnName;
            return GetValForObject(ref dr, ref KeyField);
        }
        #endregion
    }
}
