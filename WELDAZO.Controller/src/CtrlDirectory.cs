/*
 * Deletes a directory with everything in it, and does nothing when the path does not exist.
 */
using System;
using System.IO;

namespace WELDAZO.Controller
{
    public class CtrlDirectory
    {
        /// <summary>
        /// 刪除一個資料夾
        /// </summary>
        /// <param name="fullPath">(String必填)絕對路徑</param>
        public static void Remove(String fullPath)
        {
            if (!(Directory.Exists(fullPath)))
            {
                return;
            }
            try
            {
                DirectoryInfo dir = new DirectoryInfo(fullPath);
                // Passing true also removes files and subfolders. Any failure during the delete
                // reaches the caller.
                dir.Delete(true);
            }
            catch (System.Exception ex)
            { throw ex; }
        }
    }
}
