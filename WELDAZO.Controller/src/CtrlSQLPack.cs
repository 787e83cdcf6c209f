/*
 * Builds parameterized INSERT, UPDATE and DELETE statements for one DataRow, each returned as a
 * SQLPack holding SQL text and a DBParam list. Every builder first runs SchemaVerify, which
 * requires a non-null row whose table has a name and a primary key. Table and column names go into
 * the SQL text as they are, while cell values travel only as "@column" parameters. Columns ending
 * in "__#Ori#", added by CtrlDataRow._SetVal, are left out of INSERT and SET and feed the UPDATE
 * WHERE. A matching row in a "Copy_<table>" table limits the UPDATE SET list to the columns marked
 * "1".
 */
using System;
using System.Data;
using System.Web.UI;

namespace WELDAZO.Controller
{
    /// <summary>
    /// SQLPack 資料包控制類別
    /// </summary>
    public class CtrlSQLPack
    {
        #region Event's
        /// <summary>
        /// 驗證資料列結構
        /// </summary>
        /// <param name="row">資料列物件，此為 "ref" 傳址參數，代表物件會同步異動</param>
        static void SchemaVerify(ref DataRow row)
        {
            // The null check runs first because every later check dereferences row.Table.
            if (row == null)
            {
                throw new Exception("DataRow 物件不可為 null(Nothing)。");
            }
            else if (row.Table.TableName.Length == 0)
            {
                throw new Exception("資料表名稱未定義。");
            }
            else if (row.Table.PrimaryKey == null)
            {
                throw new Exception("必須使用主鍵。");
            }
            else if (row.Table.PrimaryKey.Length == 0)
            {
                throw new Exception("必須使用主鍵。");
            }
        }
        #endregion

        #region Method's
        /// <summary>
        /// 取得INSERT語法SQLPack
        /// </summary>
        /// <param name="row">資料列物件</param>
        /// <returns>SQLPack</returns>
        public static SQLPack GetInsertSQLPack(DataRow row)
        {
            SchemaVerify(ref row);

            SQLPack _package = new SQLPack();
            StringOf _fieldsStr = new StringOf(", ");
            StringOf _valuesStr = new StringOf(", ");
            string _AutoIncrementColumnName = string.Empty;

            // Only the first AutoIncrement key column is found. It is left out of the column list
            // and read back through SELECT @@IDENTITY. AutoIncrement columns outside the key stay
            // in the INSERT.
            foreach (DataColumn Key in row.Table.PrimaryKey)
            {
                if (Key.AutoIncrement)
                {
                    _AutoIncrementColumnName = Key.ColumnName;
                    break;
                }
            }
            // Both loops use the same skip rules, which keeps the column list and the parameter
            // list in the same order. Changing one filter without the other would misalign them.
            foreach (DataColumn f in row.Table.Columns)
            {
                if (f.ColumnName == _AutoIncrementColumnName)
                    continue;
                if (f.ColumnName.EndsWith("__#Ori#"))//排除不必要欄位
                    continue;
                _fieldsStr.Add(f.ColumnName);
            }
            foreach (DataColumn f in row.Table.Columns)
            {
                if (f.ColumnName == _AutoIncrementColumnName)
                    continue;
                if (f.ColumnName.EndsWith("__#Ori#"))//排除不必要欄位
                    continue;
                _valuesStr.Add(string.Format("@{0}", f.ColumnName));
                // Byte[] columns go through AddBinary. A DBNull value is passed together with
                // f.DataType, because DBNull by itself carries no type.
                if (f.DataType.Name == "Byte[]")
                {
                    _package.DBParam.AddBinary(string.Format("@{0}", f.ColumnName), row[f]);
                }
                else if (row[f] == DBNull.Value)
                {
                    _package.DBParam.Add(string.Format("@{0}", f.ColumnName), row[f], f.DataType);
                }
                else
                {
                    _package.DBParam.Add(string.Format("@{0}", f.ColumnName), row[f]);
                }
            }

            string _getID = string.Empty;
            if (_AutoIncrementColumnName.Length > 0)
            {
                // The SELECT is appended to the INSERT in the same batch, so running the pack
                // returns the new identity value.
                _getID = "SELECT @@IDENTITY";
            }
            // For example, table T with an auto key ID and columns Name and Qty gives "INSERT INTO
            // T ( Name, Qty )VALUES( @Name, @Qty ) ".
            _package.SQL = string.Format("INSERT INTO {0} ( {1} )VALUES( {2} ) {3}\r\n", row.Table.TableName, _fieldsStr.ToStringOf(), _valuesStr.ToStringOf(), _getID);
            return _package;
        }
        /// <summary>
        /// 取得UPDATE語法SQLPack
        /// </summary>
        /// <param name="row">資料列物件</param>
        /// <returns>SQLPack</returns>
        public static SQLPack GetUpdateSQLPack(DataRow row)
        {
            SchemaVerify(ref row);
            DataRow _copyRow = null;
            // Looks up the copy row the same way _SetVal marks it, by the row's current key
            // values. Unlike _SetVal, errors here are not caught. With no Copy table or no
            // matching row, _copyRow stays null and every column goes into SET.
            if (row.Table.DataSet != null)
            {
                if (row.Table.DataSet.Tables.Contains("Copy_" + row.Table.TableName))
                {
                    DataTable _copy = row.Table.DataSet.Tables["Copy_" + row.Table.TableName];
                    StringOf _strFilter = new StringOf(" AND ");
                    foreach (DataColumn dataColumn in _copy.PrimaryKey)
                    {
                        _strFilter.Add(string.Format("{0}='{1}'", dataColumn.ColumnName, row[dataColumn.ColumnName].ToString().Replace("'", "''")));
                    }
                    DataRow[] _copyRows = _copy.Select(_strFilter.ToStringOf());
                    if (_copyRows.Length > 0)
                    {
                        _copyRow = _copyRows[0];
                    }
                }
            }


            SQLPack _package = new SQLPack();
            SQLScript _script = new SQLScript();
            StringOf _fieldsStr = new StringOf(", ");
            foreach (DataColumn f in row.Table.Columns)
            {
                if (f.ColumnName.EndsWith("__#Ori#"))//排除不必要欄位
                    continue;
                // An identity column cannot be set, so it stays out of the SET list.
                if (f.AutoIncrement)
                    continue;
                // With a copy row, only columns whose copy cell reads "1" are set. If none is
                // marked, the SET list is empty. A row column missing from the copy table makes
                // the indexer throw.
                if (_copyRow != null && _copyRow[f.ColumnName].ToString() != "1")
                    continue;
                _fieldsStr.Add(string.Format("{0} = @{0}", f.ColumnName));
                if (f.DataType.Name == "Byte[]")
                {
                    _package.DBParam.AddBinary(string.Format("@{0}", f.ColumnName), row[f]);
                }
                else
                    _package.DBParam.Add(string.Format("@{0}", f.ColumnName), row[f.ColumnName]);

            }
            // The pieces are given to _script.SQL in statement order: the UPDATE head, the SET
            // list, then the WHERE clause. The result is read back from _script.SQL at the end.
            _script.SQL = string.Format("UPDATE {0} SET", row.Table.TableName);
            _script.SQL = _fieldsStr.ToStringOf();

            _fieldsStr = new StringOf(" AND ");
            foreach (DataColumn f in row.Table.PrimaryKey)
            {
                // A key column without an "__#Ori#" copy is matched on the row's original value,
                // or on its current value when the row has no original version.
                object original = row.Table.Columns.Contains(f.ColumnName + "__#Ori#")
                    ? row[f.ColumnName + "__#Ori#"]
                    : row[f, row.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Current];
                // For example, key ID gives "ID = @ID__#Ori#", so the row is found by its old key
                // even after _SetVal has changed the key.
                _fieldsStr.Add(string.Format("{0} = @{0}__#Ori#", f.ColumnName));
                _package.DBParam.Add(string.Format("@{0}__#Ori#", f.ColumnName), original);
            }
            _script.SQL = "WHERE " + _fieldsStr.ToStringOf();

            _package.SQL = _script.SQL;
            return _package;
        }
        /// <summary>
        /// 取得DELETE語法SQLPack
        /// </summary>
        /// <param name="row">資料列物件</param>
        /// <returns>SQLPack</returns>
        public static SQLPack GetDeleteSQLPack(DataRow row)
        {
            SchemaVerify(ref row);
            SQLPack _package = new SQLPack();
            SQLScript _script = new SQLScript();
            StringOf _fieldsStr = new StringOf(" AND ");

            foreach (DataColumn f in row.Table.PrimaryKey)
            {
                _fieldsStr.Add(string.Format("{0} = @{0}", f.ColumnName));
                // A deleted row's current values can't be read, so its key comes from the Original
                // version. Other rows use their current key values.
                if (row.RowState == DataRowState.Deleted)
                {
                    _package.DBParam.Add(string.Format("@{0}", f.ColumnName), row[f.ColumnName, DataRowVersion.Original]);
                }
                else
                {
                    _package.DBParam.Add(string.Format("@{0}", f.ColumnName), row[f.ColumnName]);
                }
            }
            // For example, keys ID and No give "DELETE FROM T WHERE ID = @ID AND No = @No".
            _package.SQL = string.Format("DELETE FROM {0} WHERE {1}", row.Table.TableName, _fieldsStr.ToStringOf());
            return _package;
        }
        #endregion
    }
}
