/*
 * Wraps one DataRow so its columns can be read, written and tested by a key of type T, whose
 * ToString() result serves as the column name; each T overload forwards to the string overload,
 * and reads and writes go through CtrlDataRow.
 */
using System;
using System.Data;

namespace WELDAZO.Controller
{
    public class DataRowObject<T>{

        DataRow Row;
        public DataRowObject(DataRow Row)
        {
            this.Row = Row;
        }

        #region 物件轉換
        public bool IsNull(T ColumnName)
        {
            return IsNull(ColumnName.ToString());
        }

        /// <summary>
        /// Compares with DBNull.Value only; an unknown column name makes the DataRow indexer throw
        /// instead of returning false.
        /// </summary>
        public bool IsNull(string ColumnName)
        {
            if (Current[ColumnName] == DBNull.Value)
                return true;
            else
                return false;
        }

        public bool IsNullOrEmpty(T ColumnName)
        {
            return IsNullOrEmpty(ColumnName.ToString());
        }

        /// <summary>
        /// Whitespace-only text counts as empty because the value is trimmed before its length is
        /// checked.
        /// </summary>
        public bool IsNullOrEmpty(string ColumnName)
        {
            if (Current[ColumnName] == DBNull.Value || Current[ColumnName].ToString().Trim().Length == 0)
                return true;
            else
                return false;
        }

        public bool IsDate(T ColumnName)
        {
            return IsDate(ColumnName.ToString());
        }

        public bool IsDate(string ColumnName)
        {
            return Microsoft.VisualBasic.Information.IsDate(Obj(ColumnName));
        }

        public bool IsNumeric(T ColumnName)
        {
            return IsNumeric(ColumnName.ToString());
        }

        public bool IsNumeric(string ColumnName)
        {
            return Microsoft.VisualBasic.Information.IsNumeric(Obj(ColumnName));
        }

        public string Val(T ColumnName)
        {
            return GetVal(ColumnName.ToString());
        }

        public string GetVal(string ColumnName)
        {
            return CtrlDataRow.GetVal(ref Row, ColumnName);
        }

        public void Val(T ColumnName, object obj)
        {
            SetVal(ColumnName.ToString(), obj);
        }

        public void SetVal(string ColumnName, object obj)
        {
            CtrlDataRow.SetVal(ref Row, ColumnName, obj);
        }

        public object Obj(T ColumnName)
        {
            return Obj(ColumnName.ToString());
        }

        public object Obj(string ColumnName)
        {
            return CtrlDataRow.GetObject(ref Row, ColumnName);
        }
        #endregion
        #region 屬性

        /// <summary>
        /// The getter yields the string from CtrlDataRow.GetVal, not the stored object; use Obj
        /// when the value's own type is needed.
        /// </summary>
        public object this[T ColumnName]
        {
            get
            {
                return CtrlDataRow.GetVal(ref Row, ColumnName.ToString());
            }
            set
            {
                Val(ColumnName, value);
            }
        }

        /// <summary>
        /// Returns the wrapped row itself, so changes made through it are seen by every accessor
        /// here.
        /// </summary>
        public DataRow Current
        {
            get
            {
                return Row;
            }
        }
        #endregion
    }
}
