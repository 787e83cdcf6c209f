using Microsoft.VisualBasic;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 數字控制類別
    /// </summary>
    public class CtrlNumber
    {
        /// <summary>
        /// 將數值轉換成中文大寫
        /// </summary>
        /// <param name="Num">數值</param>
        /// <returns>中文大寫</returns>
        public static string ToChineseUpperCaseString(int Num)
        {
            // Index into this string is the digit value, so position 0 must stay the zero
            // character.
            string chinese = "零壹貳參肆伍陸柒捌玖";
            // Index into this string is the decimal place counted from the ones digit, so ten
            // places are available, as many as an int has.
            string unit = "個拾佰仟萬拾佰仟億拾";
            int i = 0;
            string output = string.Empty;
            //零壹貳參肆伍陸柒捌玖  
            while (Num > 0)
            {
                if (Num % 10 != 0)
                    output += chinese.Substring(Num % 10, 1);
                Num /= 10;
                i++;
                // 萬 and 億 are also written when their own digit is zero but a digit of their
                // group is not, so 100000 reads 壹拾萬.
                if (Num % 10 != 0 || (i == 4 && Num % 10000 != 0) || (i == 8 && Num > 0))
                    output += unit.Substring(i, 1);
            }
            // StrReverse comes from Microsoft.VisualBasic and reverses character by character.
            return Strings.StrReverse(output);
        }
    }
}
