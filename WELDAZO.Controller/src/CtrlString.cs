using System;
using System.Collections.Generic;

namespace WELDAZO.Controller
{
    public class CtrlString
    {
        /// <summary>
        /// 获取参数对应的参数值
        /// </summary>
        /// <param name="ModeParams">参数字符串，形如：login=abc&amp;page=1</param>
        /// <param name="Key">要获取值的键，如：login</param>
        /// <returns>返回对应的参数值</returns>
        /// <remarks>
        /// <para>最后更新时间：2010-09-21</para>
        /// <para>使用示例： </para>
        /// <para>string v= CtrlString.GetModeParamValue(ref ModeParams, "login");</para>
        /// <para>则此时v值为 abc </para>
        /// </remarks>
        public static string GetModeParamValue(ref string ModeParams, string Key)
        {
            // A null ModeParams throws here, but an empty string returns an empty string.
            if (ModeParams.Length > 0)
            {
                string[] ParamArray = ModeParams.Split('&');
                Dictionary<string, string> d = new Dictionary<string, string>();
                foreach (string item in ParamArray)
                {
                    string[] keyvalue = item.Split('=');
                    // Pairs without exactly one "=" are skipped. For example, "a=b=c" and "flag"
                    // are ignored.
                    if (keyvalue.Length == 2)
                    {
                        // A key that appears twice keeps its last value. Values are not
                        // URL-decoded.
                        d[keyvalue[0]] = keyvalue[1];
                    }
                }
                // Key matching is case-sensitive. For "login=abc&page=1", the key "login" gives
                // "abc" and the key "Login" gives an empty string.
                if (d.ContainsKey(Key))
                {
                    return d[Key];
                }
            }
            return string.Empty;
        }
        #region 分割字符串
        /// <summary>
        /// 按分隔符分割字符串。
        /// </summary>
        /// <param name="str">字符串</param>
        /// <param name="separator">分隔符（单个字符）</param>
        /// <returns>分割结果</returns>
        public static string[] Split(string str, string separator)
        {
            // The separator must be exactly one character, otherwise char.Parse throws.
            return str.Split(char.Parse(separator));
        }
        #endregion
        #region 截取字符串辅助函数
        /// <summary>
        /// 截取字符串右侧部分
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Right(string str, int length)
        {
            if (str == null) { return str; }
            // A negative length is treated as its absolute value. For example, Right("abcdef", -2)
            // returns "ef".
            length = Math.Abs(length);
            // When the string is shorter than the length, the whole string is returned. For
            // example, Right("ab", 5) returns "ab".
            return str.Length < length ? str : str.Substring(str.Length - length);
        }
        /// <summary>
        /// 截取字符串左侧部分
        /// </summary>
        /// <param name="str">字符串</param>
        /// <param name="length">提取长度</param>
        /// <returns>提取结果</returns>
        public static string Left(string str, int length)
        {
            if (str == null) { return str; }
            length = Math.Abs(length);
            // Left("abcdef", 3) returns "abc", and Left("ab", 5) returns "ab".
            return str.Length < length ? str : str.Substring(0, length);
        }
        #endregion
    }
}
