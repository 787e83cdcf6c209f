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
}
