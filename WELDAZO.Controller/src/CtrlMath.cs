/*
 * Converts between numbers and display text. It strips thousands separators when reading a number,
 * adds them when formatting an amount, and passes ToChineseUpperCaseString on to CtrlNumber.
 */
using System;
using Microsoft.VisualBasic;

namespace WELDAZO.Controller
{
    public class CtrlMath
    {
        ///<summary>
        /// 進行數值之轉換，將千分位字串去除千分位符號後
        /// 轉換為數值型欄位，無法轉換時回傳 0
        ///</summary>
        public static double GetValue(string Value)
        {
            // TryParse sets OutPut to 0 when it fails, so "1,234.5" gives 1234.5 and "abc" gives
            // 0. Value must not be null, because Length is read first.
            double OutPut = 0;
            if (Value.Length > 0)
            {
                Double.TryParse(Value.Replace(",", string.Empty), out OutPut);
            }
            return OutPut;
        }

        ///<summary>
        /// 將數值型的金額加上千分位符號
        ///</summary>
        public static string GetThousandSymbleMoneyValue(double Money, Int16 DecimalPoint)
        {
            string tilde = string.Empty;

            if (DecimalPoint > 0)
                tilde += ".";

            // The loop runs DecimalPoint times, so 2 builds the pattern "#,0.##" and 1234.567
            // formats as "1,234.57". A DecimalPoint of 0 or less leaves "#,0", which rounds to a
            // whole number. The '#' digits drop trailing zeros, so 1234.5 gives "1,234.5".
            for (Int16 i = 0; i <= Convert.ToInt16(DecimalPoint - 1); i++)
            {
                tilde += "#";
            }

            return Strings.Format(Money, "#,0" + tilde);
        }

        ///<summary>
        /// 將數值型的金額加上千分位符號
        ///</summary>
        public static string GetThousandSymbleMoneyValue(decimal Money, Int16 DecimalPoint)
        {
            return GetThousandSymbleMoneyValue(Convert.ToDouble(Money), DecimalPoint);
        }

        ///<summary>
        /// 將數值型的金額加上千分位符號
        ///</summary>
        public static string GetThousandSymbleMoneyValue(string Money, Int16 DecimalPoint)
        {
            // Text that IsNumeric rejects is formatted as 0, which gives "0".
            if (!Information.IsNumeric(Money)) Money = "0";
            return GetThousandSymbleMoneyValue(Convert.ToDouble(Money), DecimalPoint);
        }

        ///<summary>
        /// 將數字轉換成為中文大寫
        ///</summary>
        public static string ToChineseUpperCaseString(int Num)
        {
            return CtrlNumber.ToChineseUpperCaseString(Num);
        }
    }
}
