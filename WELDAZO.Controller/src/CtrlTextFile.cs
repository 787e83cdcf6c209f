/*
 * Reads a whole text file into a string. The result is empty when the file is missing or when
 * reading fails after the file is opened. One overload decodes with the system ANSI code page and
 * the other with a given encoding.
 */
using System.Text;
using System.IO;

namespace WELDAZO.Controller
{
    public class CtrlTextFile
    {
        #region 读文本文件
        public static string ReadToEnd(string FilePath)
        {
            if (File.Exists(FilePath))
            {
                // Opening the file happens outside the try, so an error while opening, such as
                // denied access, still reaches the caller.
                using (StreamReader r = new StreamReader(FilePath, Encoding.Default))
                {
                    try
                    {
                        // A read error is swallowed by the empty catch and falls through to the
                        // empty return, so a failed read looks like an empty file.
                        return r.ReadToEnd();
                    }
                    catch { }
                    finally
                    {
                        r.Close();
                    }
                }
            }
            return string.Empty;
        }
        public static string ReadToEnd(string FilePath, Encoding encoding)
        {
            if (File.Exists(FilePath))
            {
                using (StreamReader r = new StreamReader(FilePath, encoding))
                {
                    try
                    {
                        return r.ReadToEnd();
                    }
                    catch { }
                    finally
                    {
                        r.Close();
                    }
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
