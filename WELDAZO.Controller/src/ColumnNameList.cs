/*
 * Keeps an ordered list of table columns, each a column name paired with the CLR type that a
 * DataType value maps to. Both constructors create the list through CreateList, and every Add
 * overload appends to it. Names added without a DataType, whether given as strings or as enum
 * values turned into their names, get type string. GetColumnNameList hands callers a new array of
 * the pairs, so later adds do not change an array already returned.
 */
using System;
using System.Collections.Generic;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 資料表欄位名稱列表類別
    /// </summary>
    [Serializable()]
    public class ColumnNameList
    {
        /// <summary>
        /// Pairs stay in the order added, and a name may appear more than once, since no Add checks
        /// for an existing name.
        /// </summary>
        private List<KeyValuePair<string, Type>> columns;
        private void CreateList()
        {
            columns = new List<KeyValuePair<string, Type>>();
        }
        /// <summary>
        /// Maps each listed DataType member to its CLR type; for example, DataType.Single gives
        /// typeof(float) and DataType.SByte gives typeof(sbyte). A value with no case falls to
        /// default and yields null, and that null is then stored as the column's type.
        /// </summary>
        private Type _GetType(DataType dType)
        {
            Type _columnType = null;
            switch (dType)
            {
                case DataType.Boolean:
                    _columnType = typeof(bool);
                    break;
                case DataType.String:
                    _columnType = typeof(string);
                    break;
                case DataType.Int16:
                    _columnType = typeof(Int16);
                    break;
                case DataType.Int32:
                    _columnType = typeof(Int32);
                    break;
                case DataType.Int64:
                    _columnType = typeof(Int64);
                    break;
                case DataType.Double:
                    _columnType = typeof(Double);
                    break;
                case DataType.Char:
                    _columnType = typeof(char);
                    break;
                case DataType.DateTime:
                    _columnType = typeof(DateTime);
                    break;
                case DataType.Decimal:
                    _columnType = typeof(decimal);
                    break;
                case DataType.Single:
                    _columnType = typeof(float);
                    break;
                case DataType.SByte:
                    _columnType = typeof(sbyte);
                    break;
                case DataType.TimeSpan:
                    _columnType = typeof(TimeSpan);
                    break;
                case DataType.UInt16:
                    _columnType = typeof(UInt16);
                    break;
                case DataType.UInt32:
                    _columnType = typeof(UInt32);
                    break;
                case DataType.UInt64:
                    _columnType = typeof(UInt64);
                    break;
                case DataType.Byte:
                    _columnType = typeof(Byte);
                    break;
                default:
                    break;
            }
            return _columnType;
        }
        /// <summary>
        /// 建構資料表欄位名稱列表物件
        /// </summary>
        public ColumnNameList()
        {
            CreateList();
        }
        /// <summary>
        /// 建構資料表欄位名稱列表物件
        /// </summary>
        /// <param name="ColumnNames">欄位名稱陣列</param>
        public ColumnNameList(string[] ColumnNames)
        {
            CreateList();

            // ColumnNames must not be null, because foreach over a null array throws
            // NullReferenceException. Names are added in array order, each typed as string.
            foreach (string columnName in ColumnNames)
            {
                Add(columnName);
            }
        }

        /// <summary>
        /// 資料欄位新增
        /// </summary>
        /// <param name="ColumnName">欄位名稱</param>
        public void Add(string ColumnName)
        {
            // A column named without a type is stored as string.
            KeyValuePair<string, Type> item = new KeyValuePair<string, Type>(ColumnName, _GetType(DataType.String));
            columns.Add(item);
        }
        /// <summary>
        /// 資料欄位新增
        /// </summary>
        /// <param name="ColumnName">欄位名稱(列舉型態，會自動轉換字串)</param>
        public void Add(Enum ColumnName)
        {
            // The enum value's ToString gives the stored name, so a member named Price becomes
            // "Price"; a null Enum argument throws here.
            columns.Add(new KeyValuePair<string, Type>(ColumnName.ToString(), _GetType(DataType.String)));
        }

        /// <summary>
        /// 資料欄位新增
        /// </summary>
        /// <param name="ColumnName">欄位名稱</param>
        /// <param name="dType">欄位類型</param>
        public void Add(string ColumnName, DataType dType)
        {
            // dType is not checked, so a value _GetType does not map leaves this pair's type null.
            columns.Add(new KeyValuePair<string, Type>(ColumnName, _GetType(dType)));
        }

        /// <summary>
        /// 資料欄位新增
        /// </summary>
        /// <param name="ColumnName">欄位名稱(列舉型態，會自動轉換字串)</param>
        /// <param name="dType">欄位類型</param>
        public void Add(Enum ColumnName, DataType dType)
        {
            columns.Add(new KeyValuePair<string, Type>(ColumnName.ToString(), _GetType(dType)));
        }

        /// <summary>
        /// 取得欄位設定列表
        /// </summary>
        public KeyValuePair<string, Type>[] GetColumnNameList()
        {
            // ToArray copies the pairs into a new array, so later Add calls do not show up in it,
            // and an empty list gives an empty array rather than null.
            return columns.ToArray();
        }
    }
}
