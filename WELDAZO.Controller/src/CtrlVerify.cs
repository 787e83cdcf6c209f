/*
 * Static checks for form input: an exclusive numeric range, a null-aware length limit, wrappers
 * over the Visual Basic IsNumeric, IsDate, IsNothing and IsDBNull helpers, and a checksum test for
 * a letter-led ten-character identity number that uses a private letter test.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace WELDAZO.Controller
{
    public class CtrlVerify
    {

        /// <summary>
        /// Both bounds are exclusive: with Min 1 and Max 5, only 2, 3 and 4 return true, while 1
        /// and 5 return false.
        /// </summary>
        public static bool GetNumberIsInRange(int Num, int Min, int Max)
        {
            if (Num > Min && Num < Max)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A null string returns false and an empty string passes; the limit is inclusive, so with
        /// ConstrainLength 5 a five-character string returns true and a six-character one returns
        /// false.
        /// </summary>
        public static bool VerifyStringLength(string str, int ConstrainLength)
        {
            if (str != null)
            {
                if (str.Length > ConstrainLength)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool IsNumeric(object Expression)
        {
            return Information.IsNumeric(Expression);
        }

        public static bool IsDate(object Expression)
        {
            return Information.IsDate(Expression);
        }

        public static bool IsNullOrDBNull(object Expression)
        {
            return Information.IsNothing(Expression) || Information.IsDBNull(Expression);
        }

        /// <summary>
        /// Accepts only ten characters: a letter, then 1 or 2, then eight more digits, and the
        /// weighted digit sum must be a multiple of ten.
        /// </summary>
        protected static bool IsTaiwanIdentityNumber(String ID_Number)
        {
            int headrule = 0;
            int totalsum = 0;
            int idx = 0;
            // ToUpper() throws on null; an empty string gives an empty head and fails the length
            // check.
            ID_Number = ID_Number.ToUpper();

            String head = Strings.Left(ID_Number, 1);
            bool booleanChecked = false;

            // The nine characters after the letter must be digits, so that each converts.
            if (ID_Number.Length == 10 && Regex.IsMatch(ID_Number, "^.[0-9]{9}$"))
            {
                if (IsEnglishLetters(head))
                {
                    if (ID_Number.Substring(1, 1) == "1" || ID_Number.Substring(1, 1) == "2")
                    {
                        // Every letter A to Z occurs once here, so the head maps to its index plus
                        // 10, always two digits: A gives 10 and B gives 11.
                        String head_eng = "ABCDEFGHJKLMNPQRSTUVXYWZIO";
                        for (int i = 0; i < head_eng.Length; i++)
                        {
                            if (head == head_eng.Substring(i, 1))
                            {
                                headrule = (i + 10);
                            }

                        }
                        ID_Number = headrule + ID_Number.Substring(1, 9);

                        // The rebuilt string has eleven digits, so idx is 10 - j and the weights,
                        // taken from the first digit of j, run 1 (from 10), 9, 8, down to 1 for
                        // positions 0 to 9; position 10 is added with weight 1 when j reaches 0.
                        for (int j = 10; j >= 0; j--)
                        {
                            if (j == 0)
                            {
                                totalsum += Convert.ToInt32(ID_Number.Substring(10, 1));
                            }
                            else
                            {
                                idx = ID_Number.Length - j - 1;

                                totalsum += Convert.ToInt32(j.ToString().Substring(0, 1)) * Convert.ToInt32(ID_Number.Substring(idx, 1));
                            }
                        }

                        if (totalsum % 10 == 0)
                        {
                            booleanChecked = true;
                        }
                    }
                }
            }
            return booleanChecked;
        }

        private static bool IsEnglishLetters(String str)
        {
            Regex reg = new Regex("^[A-Za-z]+$");
            return reg.IsMatch(str);
        }
    }
}
