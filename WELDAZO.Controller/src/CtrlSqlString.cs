/*
 * Builds INSERT, UPDATE and DELETE statement text from a DataRow and its table's columns, writing
 * each value inline as SQL literal text instead of as a parameter. GetVal turns one cell into
 * literal text chosen by the column's CLR type name, and the public builders collect column names
 * and those literals and feed them in order to a SQLScript object. The insert builders walk the
 * same column collection twice, once for names and once for values, so both lists keep the same
 * order and count. Update and delete locate the row through the given key columns in a WHERE
 * clause that starts with 1=1 so that each key only adds an AND term. A null row gives an empty
 * string from every builder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic;
using System.Web;

namespace WELDAZO.Controller
{
    public class CtrlSqlString
    {
        /// <summary>
        /// The name is returned exactly as the DataTable holds it, with no brackets or quoting
        /// added.
        /// </summary>
        private static string GetColumnName(DataColumn dc)
        {
            return dc.ColumnName;
        }
        /// <summary>
        /// Returns the value as SQL literal text; DBNull, a missing column, Byte/SByte and any
        /// unlisted type all give NULL.
        /// </summary>
        private static string GetVal(ref DataRow dr, ref string ColumnName)
        {
            // The column is looked up on the row's own table, so a name that table lacks falls
            // through to NULL instead of throwing.
            if (dr.Table.Columns.Contains(ColumnName))
            {
                // The switch keys on DataType.Name, the short type name; for example a column of
                // typeof(int) matches the "Int32" case.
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
                        // Numbers are written by ToString with no quotes; for example an Int32
                        // holding 42 gives 42.
                        if (!object.ReferenceEquals(dr[ColumnName], DBNull.Value))
                            return dr[ColumnName].ToString();
                        break;

                    case "Boolean":
                        if (!object.ReferenceEquals(dr[ColumnName], DBNull.Value))
                        {
                            // Any other text, such as "False", gives 0; "TRUE" or "true" gives 1.
                            if (string.Equals(dr[ColumnName].ToString(), "true", StringComparison.OrdinalIgnoreCase)) //因為WEB的CHECKBOX會回傳TRUE
                                return "1";
                            else
                                return "0";
                        }
                        break;

                    case "Byte":
                    case "SByte":
                        //'Core will not to doing something purposely.
                        break;

                    case "Char":
                    case "String":
                        if (!object.ReferenceEquals(dr[ColumnName], DBNull.Value))
                        {
                            // Single quotes are doubled so the value stays one string literal.
                            return string.Format("'{0}'", dr[ColumnName].ToString().Replace("'", "''"));
                        }
                        break;

                    case "DateTime":
                    case "TimeSpan":
                        if (!object.ReferenceEquals(dr[ColumnName], DBNull.Value))
                        {
                            // A TimeSpan is written as its own text, such as '01:30:00'.
                            if (dr[ColumnName] is TimeSpan) return string.Format("'{0}'", dr[ColumnName]);
                            // The value is converted to DateTime, formatted by
                            // CtrlDateTime.GetString with DateTimeFormat.Default, and wrapped in
                            // single quotes.
                            DateTime dateVal = Convert.ToDateTime(dr[ColumnName]);
                            return string.Format("'{0}'", CtrlDateTime.GetString(dateVal, DateTimeFormat.Default));
                        }
                        break;
                }
            }

            return "NULL";
        }
        private static string GetVal(ref DataRow dr, DataColumn dc)
        {
            string colName = dc.ColumnName;
            // The name is copied into a local because the other overload takes it by ref.
            return GetVal(ref dr, ref colName);
        }

        /// <summary>
        /// 新增(不包含AutoImcrease欄位)
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static string GetInsertSqlString(string TableName, DataRow dr)
        {
            if (null != dr)
            {
                List<string> ColumnList = new List<string>();
                foreach (DataColumn dc in dr.Table.Columns)
                {
                    // AutoIncrement columns are skipped in both passes so names and values stay
                    // aligned; for example columns Id (auto), Name and Qty give INSERT INTO T
                    // (Name,Qty) VALUES ('x',3).
                    if (true == dc.AutoIncrement)
                    {
                        //Nothing
                    }
                    else
                        ColumnList.Add(dc.ColumnName);
                }

                SQLScript sqlObj = new SQLScript();
                // Each assignment to SQL appends to the script rather than replacing it, which is
                // how the statement is built piece by piece.
                sqlObj.SQL = string.Format("INSERT INTO {0} (", TableName);
                sqlObj.SQL = string.Join(",", ColumnList.ToArray());
                sqlObj.SQL = ") VALUES (";
                // The list is emptied and reused to hold the value literals in the same column
                // order.
                ColumnList.Clear();
                foreach (DataColumn dc in dr.Table.Columns)
                {
                    if (true == dc.AutoIncrement)
                    {
                        //Nothing
                    }
                    else
                        ColumnList.Add(GetVal(ref dr, dc));
                }
                sqlObj.SQL = string.Join(",", ColumnList.ToArray());
                sqlObj.SQL = ")";
                // Reading SQL returns all the text appended so far.
                return sqlObj.SQL;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Same as the other insert builder, but the column left out is chosen by name instead of
        /// the AutoIncrement flag.
        /// </summary>
        public static string GetInsertSqlString(string TableName, DataRow dr, string AutoIncrementColumnName)
        {
            if (null != dr)
            {
                List<string> ColumnList = new List<string>();
                foreach (DataColumn dc in dr.Table.Columns)
                {
                    // The match is ordinal and case-sensitive; a name that matches no column
                    // leaves every column in the statement.
                    if (dc.ColumnName == AutoIncrementColumnName)
                    {
                        //Nothing
                    }
                    else
                        ColumnList.Add(dc.ColumnName);
                }

                SQLScript sqlObj = new SQLScript();
                sqlObj.SQL = string.Format("INSERT INTO {0} (", TableName);
                sqlObj.SQL = string.Join(",", ColumnList.ToArray());
                sqlObj.SQL = ") VALUES (";
                ColumnList.Clear();
                foreach (DataColumn dc in dr.Table.Columns)
                {
                    if (dc.ColumnName == AutoIncrementColumnName)
                    {
                        //Nothing
                    }
                    else
                        ColumnList.Add(GetVal(ref dr, dc));
                }
                sqlObj.SQL = string.Join(",", ColumnList.ToArray());
                sqlObj.SQL = ")";
                return sqlObj.SQL;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="dr"></param>
        /// <param name="PrimaryKey"></param>
        /// <returns></returns>
        public static string GetUpdateSqlString(string TableName, DataRow dr, DataColumn[] PrimaryKey)
        {
            if (null != dr)
            {
                SQLScript sqlObj = new SQLScript();

                //寫入列表
                List<string> ColumnList = new List<string>();
                bool IsPrimary;

                foreach (DataColumn dc in dr.Table.Columns)
                {
                    IsPrimary = false;
                    // Key columns are matched to the row's columns by ColumnName only, so the key
                    // array may hold columns from another table as long as the names agree.
                    if (PrimaryKey.Length > 0)
                    {
                        foreach (DataColumn pi in PrimaryKey)
                        {
                            if (dc.ColumnName == pi.ColumnName)
                            {
                                IsPrimary = true;
                                break;
                            }
                        }
                    }

                    // Only non-key columns go into SET; key columns appear only in the WHERE
                    // clause.
                    if (false == IsPrimary)
                    {
                        // Each assignment reads as, for example, Name = 'O''Neil' or Qty = 3.
                        ColumnList.Add(string.Format("{0} = {1}", GetColumnName(dc), GetVal(ref dr, dc)));
                    }
                }

                sqlObj.SQL = string.Format("UPDATE {0} SET", TableName);
                sqlObj.SQL = string.Join(",", ColumnList.ToArray());
                sqlObj.SQL = "WHERE 1=1";
                foreach (DataColumn dc in PrimaryKey)
                {
                    // Each key value is read from dr by that key column's name through GetVal, so
                    // a key column missing from dr's table is written as NULL.
                    sqlObj.SQL = string.Format("AND {0} = {1}", GetColumnName(dc), GetVal(ref dr, dc));
                }
                return sqlObj.SQL;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// With an empty key array the WHERE has only 1=1 and the statement deletes every row.
        /// </summary>
        public static string GetDeleteSqlString(string TableName, DataRow dr, DataColumn[] PrimaryKey)
        {
            if (null != dr)
            {
                SQLScript sqlObj = new SQLScript();

                //寫入列表
                sqlObj.SQL = string.Format("DELETE FROM {0}", TableName);
                sqlObj.SQL = "WHERE 1=1";
                foreach (DataColumn dc in PrimaryKey)
                {
                    // Key values are built the same way as in the update builder, one AND term per
                    // key column.
                    sqlObj.SQL = string.Format("AND {0} = {1}", GetColumnName(dc), GetVal(ref dr, dc));
                }

                return sqlObj.SQL;
            }
            else
                return string.Empty;
        }
    }
}
