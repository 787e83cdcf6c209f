namespace WELDAZO.Controller
{
    /// <summary>
    /// 程式檔撰寫語言
    /// </summary>
    public enum CodeCategories
    {
        /// <summary>
        /// C#
        /// </summary>
        CSharp = 0,
        /// <summary>
        /// VB.NET
        /// </summary>
        VisualBasic = 1
    }

    /// <summary>
    /// 資料庫類別
    /// </summary>
    [System.ComponentModel.DefaultValue(DBKind.SqlServer)]
    public enum DBKind
    {
        /// <summary>
        /// SQL Server
        /// </summary>
        SqlServer,
        /// <summary>
        /// OleDb
        /// </summary>
        OleDb,
        /// <summary>
        /// Oracle
        /// </summary>
        Oracle,
        /// <summary>
        /// MySQL
        /// </summary>
        MySQL
    }

    /// <summary>
    /// 資料型別
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Boolean
        /// </summary>
        Boolean,
        /// <summary>
        /// String
        /// </summary>
        String,
        /// <summary>
        /// Int16
        /// </summary>
        Int16,
        /// <summary>
        /// Int32
        /// </summary>
        Int32,
        /// <summary>
        /// Int64
        /// </summary>
        Int64,
        /// <summary>
        /// Double
        /// </summary>
        Double,
        /// <summary>
        /// Char
        /// </summary>
        Char,
        /// <summary>
        /// DateTime
        /// </summary>
        DateTime,
        /// <summary>
        /// Decimal
        /// </summary>
        Decimal,
        /// <summary>
        /// Single
        /// </summary>
        Single,
        /// <summary>
        /// SByte
        /// </summary>
        SByte,
        /// <summary>
        /// TimeSpan
        /// </summary>
        TimeSpan,
        /// <summary>
        /// UInt16
        /// </summary>
        UInt16,
        /// <summary>
        /// UInt32
        /// </summary>
        UInt32,
        /// <summary>
        /// UInt64
        /// </summary>
        UInt64,
        /// <summary>
        /// Byte
        /// </summary>
        Byte
    }

    /// <summary>
    /// 日期時間顯示格式
    /// </summary>
    public enum DateTimeFormat
    {
        /// <summary>
        /// yyyy/MM/dd HH:mm:ss
        /// </summary>
        Default,
        /// <summary>
        /// HH:mm:ss
        /// </summary>
        LongTime,
        /// <summary>
        /// yyyy
        /// </summary>
        Year,
        /// <summary>
        /// MM
        /// </summary>
        Month,
        /// <summary>
        /// dd
        /// </summary>
        Day,
        /// <summary>
        /// HH
        /// </summary>
        Hour24,
        /// <summary>
        /// hh
        /// </summary>
        Hour12,
        /// <summary>
        /// mm
        /// </summary>
        Minute,
        /// <summary>
        /// ss
        /// </summary>
        Second,
        /// <summary>
        /// fff
        /// </summary>
        MiliSecond,
        /// <summary>
        /// 民國年
        /// </summary>
        ChineseYear,
        /// <summary>
        /// 民國年/MM/dd HH:mm:ss
        /// </summary>
        ChineseDateTime,
        /// <summary>
        /// 民國年/MM/dd
        /// </summary>
        ChineseDate,
        /// <summary>
        /// yyyy/MM/dd
        /// </summary>
        ShortDate,
        /// <summary>
        /// hh:mm:ss
        /// </summary>
        ShortTime,
        /// <summary>
        /// yyyy/MM
        /// </summary>
        YearAndMonth,
        /// <summary>
        /// 民國年MM
        /// </summary>
        ChineseYearAndMonth,
        /// <summary>
        /// MM/dd
        /// </summary>
        MonthAndDay,
        /// <summary>
        /// 民國年/MM/dd，同 ChineseDate
        /// </summary>
        中文年月日 = ChineseDate
    }

    /// <summary>
    /// 月份的期別 (旬)
    /// </summary>
    public enum Periods
    {
        /// <summary>
        /// 上旬 (1 至 10 日)
        /// </summary>
        The_first_ten_day_period_of_a_month,
        /// <summary>
        /// 中旬 (11 至 20 日)
        /// </summary>
        The_middle_ten_days_of_a_month,
        /// <summary>
        /// 下旬 (21 日至月底)
        /// </summary>
        The_last_third_part_of_a_month
    }

    /// <summary>
    /// 頁面執行模式 (URL 參數 mode)
    /// </summary>
    public enum ExecuteMode
    {
        /// <summary>
        /// 無
        /// </summary>
        Nothing,
        /// <summary>
        /// add
        /// </summary>
        Add,
        /// <summary>
        /// edit
        /// </summary>
        Edit,
        /// <summary>
        /// delete
        /// </summary>
        Delete,
        /// <summary>
        /// view
        /// </summary>
        View,
        /// <summary>
        /// search
        /// </summary>
        Search,
        /// <summary>
        /// list
        /// </summary>
        List,
        /// <summary>
        /// history
        /// </summary>
        History,
        /// <summary>
        /// define1
        /// </summary>
        Define1,
        /// <summary>
        /// define2
        /// </summary>
        Define2,
        /// <summary>
        /// define3
        /// </summary>
        Define3,
        /// <summary>
        /// define4
        /// </summary>
        Define4,
        /// <summary>
        /// define5
        /// </summary>
        Define5,
        /// <summary>
        /// define6
        /// </summary>
        Define6,
        /// <summary>
        /// define7
        /// </summary>
        Define7,
        /// <summary>
        /// define8
        /// </summary>
        Define8
    }
}
