/*
 * Reads a SQL script by file name from the SQLFiles folder under the web application root and
 * returns its text. A missing file gives an empty string. The folder is mapped through
 * CtrlPage.Current on every call.
 */
using System.Text;
using System.IO;

using System.Web.UI;
namespace WELDAZO.Controller
{
    public class CtrlSqlScriptReader
    {
        /// <summary>
        /// SQL脚本存放目录
        /// </summary>
        /// <remarks>
        /// <para>最后更新日期：2010-07-06</para>
        /// </remarks>
        private static string SqlScriptPath
        {
            get
            {
                return CtrlPage.Current.Server.MapPath("~/SQLFiles/");
            }
        }
        /// <summary>
        /// 获取SQL脚本内容
        /// </summary>
        /// <param name="SqlFileName">SQL脚本文件名</param>
        /// <returns>返回SQL脚本内容</returns>
        /// <remarks>
        /// <para>最后更新日期：2010-07-06</para>
        /// <para>SQL脚本的存放路径由属性 SqlScriptPath 指定</para>
        /// </remarks>
        public static string GetSqlScript(string SqlFileName)
        {
            // The file name is appended directly to the mapped folder with no separator added.
            string fullname = SqlScriptPath + SqlFileName;
            // A missing file returns an empty string rather than throwing, so a missing script and
            // an empty one look the same to the caller.
            if (File.Exists(fullname))
            {
                // Encoding.Default is the machine's ANSI code page. A file in another encoding is
                // read correctly only if it starts with a byte order mark, which this StreamReader
                // constructor detects.
                using (StreamReader r = new StreamReader(fullname, Encoding.Default))
                {
                    try
                    {
                        return r.ReadToEnd();
                    }
                    catch { throw; }
                    finally
                    {
                        r.Close();
                    }
                }
            }
            return string.Empty;
        }
        
    }
}
