/*
 * Maps SQL Server column type names to .NET type names, either as text for generated C# or Visual
 * Basic source or as a DataType enum value. Both methods lower-case the input before matching, so
 * "NVarChar" and "nvarchar" give the same result. Both accept the same set of type names. Any
 * other name throws an Exception whose message carries the name as it was passed in.
 */
using System;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 程式碼輔助控制類別
    /// </summary>
    public static class CtrlCode
    { 
        /// <summary>
        /// 將SQL Server 的資料類型轉換成 .NET 類別
        /// </summary>
        /// <param name="SqlColumnType">SQL Server的資料類型</param>
        /// <param name="category">.NET 程式語言名稱</param>
        public static string GetSqlColumnTypeInDotNet(string SqlColumnType, CodeCategories category)
        {
            // A category other than CSharp or VisualBasic, such as another integer cast to the
            // enum, matches neither branch and ends at the throw below.
            if (category == CodeCategories.CSharp)
            {
                // A null type name throws NullReferenceException here, before any mapping is
                // tried.
                switch (SqlColumnType.ToLower())
                {
                    case "tinyint":
                        return "byte";
                    case "int":
                        return "int";
                    case "bigint":
                        return "long";
                    case "smallint":
                        return "short";
                    case "float":
                        return "double";
                    case "real":
                        // A 4-byte "real" maps to the framework name Single, because C# has no
                        // keyword spelled that way.
                        return "Single";
                    case "nvarchar":
                    case "varchar":
                    case "char":
                    case "nchar":
                    case "text":
                    case "ntext":
                    // "varcharmax" is matched as one word, so text such as "varchar(max)" or a
                    // name carrying a length, like "nvarchar(50)", matches no case and throws.
                    case "varcharmax":
                    case "xml":
                        return "string";
                    case "money":
                    case "smallmoney":
                    case "numeric":
                    case "decimal":
                        return "decimal";
                    case "bit":
                        return "bool";
                    case "datetime":
                    case "datetime2":
                    case "smalldatetime":
                        return "DateTime";
                    // Both binary types return the text "Binary", not "byte[]", so generated code
                    // relies on a type of that name.
                    case "image":
                    case "varbinary":
                        return "Binary";
                    // An unmatched name breaks out of the switch and reaches the shared throw
                    // after the language branches.
                    default:
                        break;
                }
            }
            else if (category == CodeCategories.VisualBasic)
            {
                // Visual Basic reads keywords in any case, so "byte" or "string" is a Visual Basic
                // type too; only int and bool need their Visual Basic names.
                switch (SqlColumnType.ToLower())
                {
                    case "tinyint":
                        return "byte";
                    case "int":
                        return "Integer";
                    case "bigint":
                        return "long";
                    case "smallint":
                        return "short";
                    case "float":
                        return "double";
                    case "real":
                        return "Single";
                    case "nvarchar":
                    case "varchar":
                    case "char":
                    case "nchar":
                    case "text":
                    case "ntext":
                    case "varcharmax":
                    case "xml":
                        return "string";
                    case "money":
                    case "smallmoney":
                    case "numeric":
                    case "decimal":
                        return "decimal";
                    case "bit":
                        return "Boolean";
                    case "datetime":
                    case "datetime2":
                    case "smalldatetime":
                        return "DateTime";
                    case "image":
                    case "varbinary":
                        return "Binary";
                    default:
                        break;
                }
            }
            // Reached by every unmapped name in either language and by any other category. The
            // message shows the input before lower-casing.
            throw new Exception(string.Format("SqlColumnType [{0}] 轉換未定義，請洽 RD 開發人員。", SqlColumnType));
        }
        /// <summary>
        /// 將SQL Server 的資料類型轉換成 .NET DataType 列舉
        /// </summary>
        /// <param name="SqlColumnType">SQL Server的資料類型</param>
        public static DataType GetSqlColumnTypeInDataType(string SqlColumnType)
        {
            // Accepts the same names as GetSqlColumnTypeInDotNet, but here the default case throws
            // at once.
            switch (SqlColumnType.ToLower())
            {
                case "tinyint":
                    return DataType.Byte;
                case "int":
                    return DataType.Int32;
                case "bigint":
                    return DataType.Int64;
                case "smallint":
                    return DataType.Int16;
                case "float":
                    return DataType.Double;
                case "real":
                    return DataType.Single;
                case "nvarchar":
                case "varchar":
                case "char":
                case "nchar":
                case "text":
                case "ntext":
                case "varcharmax":
                case "xml":
                    return DataType.String;
                case "money":
                case "smallmoney":
                case "numeric":
                case "decimal":
                    return DataType.Decimal;
                case "bit":
                    return DataType.Boolean;
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                    return DataType.DateTime;
                // Binary columns map to DataType.Byte, the same value that tinyint gives, so a
                // caller can't tell the two apart from the result.
                case "image":
                case "varbinary":
                    return DataType.Byte;
                default:
                    throw new Exception(string.Format("SqlColumnType [{0}] 轉換未定義，請洽 RD 開發人員。", SqlColumnType));
            }  
        }
    }
}
