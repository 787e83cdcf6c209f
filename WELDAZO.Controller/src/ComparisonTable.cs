/*
 * Keeps an ordered list of links between data columns and control IDs, each with a declared value
 * type. Callers fill a ComparisonTable through its Add overloads, and each call wraps its
 * arguments in a ComparisonTableObject. The internal ToArray then hands the entries to other code
 * in this assembly. Each entry works out a runtime Type from its DataType on demand, through a
 * fixed switch. Both classes are marked Serializable, so a filled table can be serialized along
 * with its entries.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 比對檢查表
    /// </summary>
    [Serializable]
    internal class ComparisonTableObject
    {
        /// <summary>
        /// Set only by the constructors or the public setters. Nothing here checks for null, empty
        /// or duplicate names.
        /// </summary>
        private string _ColumnName, _ControlID;
        /// <summary>
        /// The two-argument constructor sets this to DataType.String. The Type property reads it
        /// again on every access.
        /// </summary>
        private DataType _DataType;

        public string ColumnName
        {
            get { return _ColumnName; }
            set { _ColumnName = value; }
        }

        public string ControlID
        {
            get { return _ControlID; }
            set { _ControlID = value; }
        }

        public DataType DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        /// <summary>
        /// Type is computed on each read, not stored, so changing DataType changes Type at once. A
        /// DataType value with no case in _GetType yields null, so a caller that uses Type must
        /// handle null.
        /// </summary>
        public Type Type
        {
            get { return _GetType(_DataType); }
        }

        /// <summary>
        /// The Add overloads that take no DataType use this constructor, so their entries are text
        /// and Type gives typeof(string).
        /// </summary>
        public ComparisonTableObject(string ColumnName, string ControlID)
        {
            _ColumnName = ColumnName;
            _ControlID = ControlID;
            _DataType = WELDAZO.Controller.DataType.String;
        }

        public ComparisonTableObject(string ColumnName, string ControlID, DataType DataType)
        {
            _ColumnName = ColumnName;
            _ControlID = ControlID;
            _DataType = DataType;
        }

        /// <summary>
        /// Maps each listed DataType member to the CLR type of the same name, for example
        /// DataType.Int32 to typeof(Int32). ReturnType starts as null and the switch has no default
        /// branch, so any other value returns null rather than throwing.
        /// </summary>
        private Type _GetType(DataType dType)
        {
            Type ReturnType = null;
            switch (dType)
            {
                case WELDAZO.Controller.DataType.Boolean:
                    ReturnType = typeof(Boolean);
                    break;
                case WELDAZO.Controller.DataType.String:
                    ReturnType = typeof(string);
                    break;
                case WELDAZO.Controller.DataType.Int16:
                    ReturnType = typeof(Int16);
                    break;
                case WELDAZO.Controller.DataType.Int32:
                    ReturnType = typeof(Int32);
                    break;
                case WELDAZO.Controller.DataType.Int64:
                    ReturnType = typeof(Int64);
                    break;
                case WELDAZO.Controller.DataType.Double:
                    ReturnType = typeof(Double);
                    break;
                case WELDAZO.Controller.DataType.Char:
                    ReturnType = typeof(Char);
                    break;
                case WELDAZO.Controller.DataType.DateTime:
                    ReturnType = typeof(DateTime);
                    break;
                case WELDAZO.Controller.DataType.Decimal:
                    ReturnType = typeof(Decimal);
                    break;
                case WELDAZO.Controller.DataType.Single:
                    ReturnType = typeof(Single);
                    break;
                case WELDAZO.Controller.DataType.SByte:
                    ReturnType = typeof(SByte);
                    break;
                case WELDAZO.Controller.DataType.TimeSpan:
                    ReturnType = typeof(TimeSpan);
                    break;
                case WELDAZO.Controller.DataType.UInt16:
                    ReturnType = typeof(UInt16);
                    break;
                case WELDAZO.Controller.DataType.UInt32:
                    ReturnType = typeof(UInt32);
                    break;
                case WELDAZO.Controller.DataType.UInt64:
                    ReturnType = typeof(UInt64);
                    break;
                case WELDAZO.Controller.DataType.Byte:
                    ReturnType = typeof(Byte);
                    break;
            }
            return ReturnType;
        }
    }


    /// <summary>
    /// 用來當比對檢查用＝＝自動新增資料用
    /// </summary>
    [Serializable]
    public class ComparisonTable
    {
        /// <summary>
        /// Entries stay in the order Add was called. The list is created once in the constructor
        /// and never replaced, and the same column may be added more than once.
        /// </summary>
        List<ComparisonTableObject> _ComparisonTableObjectList;

        /// <summary>
        /// AutoAddRow _ComparisonTable 初始化
        /// </summary>
        public ComparisonTable()
        {
            _ComparisonTableObjectList = new List<ComparisonTableObject>();
        }

        /// <summary>
        /// 新增一個比對欄位
        /// </summary>
        /// <param name="ColumnName">需要儲存的欄位名稱</param>
        /// <param name="ControlId">該欄位要取值的控制項Id（該控制項會被傳入Setting而得到該值，儲存至DataRow[])</param>
        public void Add(string ColumnName, string ControlId)
        {
            _ComparisonTableObjectList.Add(new ComparisonTableObject(ColumnName, ControlId));
        }

        /// <summary>
        /// 新增一個比對欄位
        /// </summary>
        /// <param name="ColumnName">需要儲存的欄位名稱</param>
        /// <param name="ControlId">該欄位要取值的控制項Id（該控制項會被傳入Setting而得到該值，儲存至DataRow[])</param>
        public void Add(System.Enum ColumnName, string ControlId)
        {
            // Enum.ToString gives the member name, so an enum member named Name is stored as
            // "Name". A value with no defined member is stored as its number. A null enum argument
            // throws a NullReferenceException at the ToString call.
            _ComparisonTableObjectList.Add(new ComparisonTableObject(ColumnName.ToString(), ControlId));
        }

        /// <summary>
        /// 新增一個比對欄位
        /// </summary>
        /// <param name="ColumnName">需要儲存的欄位名稱</param>
        /// <param name="ControlId">該欄位要取值的控制項Id（該控制項會被傳入Setting而得到該值，儲存至DataRow[])</param>
        public void Add(System.Enum ColumnName, System.Enum ControlId)
        {
            // Both enums become their member names, so an enum listing control IDs can be used in
            // place of strings.
            _ComparisonTableObjectList.Add(new ComparisonTableObject(ColumnName.ToString(), ControlId.ToString()));
        }

        /// <summary>
        /// 新增一個比對欄位
        /// </summary>
        /// <param name="ColumnName">需要儲存的欄位名稱</param>
        /// <param name="ControlId">該欄位要取值的控制項Id（該控制項會被傳入Setting而得到該值，儲存至DataRow[])</param>
        /// <param name="DataType">該欄位的資料型態</param>
        public void Add(string ColumnName, string ControlId, DataType DataType)
        {
            // The given DataType is stored, so the entry's Type follows it instead of defaulting
            // to string.
            _ComparisonTableObjectList.Add(new ComparisonTableObject(ColumnName, ControlId, DataType));
        }

        /// <summary>
        /// 新增一個比對欄位
        /// </summary>
        /// <param name="ColumnName">需要儲存的欄位名稱</param>
        /// <param name="ControlId">該欄位要取值的控制項Id（該控制項會被傳入Setting而得到該值，儲存至DataRow[])</param>
        /// <param name="DataType">該欄位的資料型態</param>
        public void Add(System.Enum ColumnName, string ControlId, DataType DataType)
        {
            _ComparisonTableObjectList.Add(new ComparisonTableObject(ColumnName.ToString(), ControlId, DataType));
        }

        /// <summary>
        /// 新增一個比對欄位
        /// </summary>
        /// <param name="ColumnName">需要儲存的欄位名稱</param>
        /// <param name="ControlId">該欄位要取值的控制項Id（該控制項會被傳入Setting而得到該值，儲存至DataRow[])</param>
        /// <param name="DataType">該欄位的資料型態</param>
        public void Add(System.Enum ColumnName, System.Enum ControlId, DataType DataType)
        {
            _ComparisonTableObjectList.Add(new ComparisonTableObject(ColumnName.ToString(), ControlId.ToString(), DataType));
        }

        /// <summary>
        /// 將比對檢查表轉換成陣列（主要提供給被Integrated呼叫）
        /// </summary>
        /// <returns></returns>
        internal ComparisonTableObject[] ToArray()
        {
            // List.ToArray copies the entries into a new array, so later Add calls do not change
            // an array already handed out. The entry objects themselves are shared between the
            // list and the array.
            return _ComparisonTableObjectList.ToArray();
        }

    }

}
