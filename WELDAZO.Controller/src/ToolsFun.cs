/*
 * Turns loosely typed date text into "yyyy/MM/dd" and fills missing parts from the web session or
 * the clock. StrToDate swaps separators for '/', pads one-digit parts, keeps only the digits, and
 * reads year, month and day according to how many digits remain. Years below 1911 count as Minguo
 * years, months outside 1 to 12 roll the year, and a missing day depends on how the month compares
 * with today. A day past the month's end is cut back. Any failure, including a missing
 * HttpContext, gives an empty string.
 */
using System;
using Microsoft.VisualBasic;
using System.Web;

namespace WELDAZO.Controller
{
    internal class ToolsFun
    {
        #region WebDateFun

        /// <summary>
        /// Session_Year and Session_Month below name the session keys from which StrToDate reads
        /// the default year and month. They are static and writable, so changing them changes the
        /// keys for every caller.
        /// </summary>
        internal class WebDateFun
        {
            ///<summary>
            /// 取得年期值之Session字串名稱
            ///</summary>
            public static string Session_Year = "Session_Year";

            ///<summary>
            /// 取得月期值之Session字串名稱
            ///</summary>
            public static string Session_Month = "default_Month";

            /// <summary>
            /// Day is both an input and a working value. With 0, the input or the rules below
            /// choose the day. A positive value is used when the input has no day. A negative value
            /// forces its absolute value as the day, even for a full date, so StrToDate("113/3/5",
            /// -20) gives "2024/03/20".
            /// </summary>
            public static string StrToDate(string parDate, int Day = 0)
            {
                int i;
                string tempDate;
                string[] aDate;
                int Yyy;
                int Mm;
                int intMm;
                int intLength;
                int intx;
                string ErrMsg;

                try
                {
                    // Null or empty text is handled only when Day is negative. The date is then
                    // built from the session or the clock with that day; otherwise the result is
                    // the empty string.
                    if (!string.IsNullOrEmpty(parDate) | Day < 0)
                    {
                        i = 0;
                        tempDate = "";
                        if (parDate == null)
                        {
                            parDate = "";
                        }
                        else
                        {
                            // Dash, dot and the year, month and day characters all become '/', so
                            // "113-3-5", "113.3.5" and the character form are read the same way.
                            if (parDate.IndexOfAny("-.年月日".ToCharArray()) >= 0)
                            {
                                parDate = parDate.Replace("-", "/");
                                parDate = parDate.Replace(".", "/");
                                parDate = parDate.Replace("年", "/");
                                parDate = parDate.Replace("月", "/");
                                parDate = parDate.Replace("日", "/");
                            }

                            // Only a '/' after the first character triggers padding. Each
                            // one-character part gets a leading zero, so the digits keep their
                            // positions when joined: "113/3/5" becomes "1130305".
                            if (parDate.IndexOf("/") > 0)
                            {
                                aDate = Strings.Split(parDate, "/");
                                parDate = "";
                                for (i = 0; i <= aDate.Length - 1; i++)
                                {
                                    intLength = aDate[i].Length;
                                    if (intLength == 1)
                                    {
                                        parDate = parDate + "0" + aDate[i];
                                    }
                                    else
                                    {
                                        parDate = parDate + aDate[i];
                                    }
                                }
                            }

                            // Keeps the characters IsNumeric accepts one at a time, which leaves
                            // the digits: "2024/03/05 12:30:00" becomes the 14 digits
                            // "20240305123000".
                            for (i = 0; i <= parDate.Length - 1; i++)
                            {
                                if (Information.IsNumeric(parDate[i]) == true)
                                {
                                    tempDate = tempDate + parDate[i];
                                }
                            }
                        }

                        Yyy = 0;
                        Mm = 0;

                        // The number of digits decides the layout. 1 to 3 digits is a day, a
                        // month, or a year plus month. 4 digits is month and day, a calendar year,
                        // or a two-digit Minguo year and month. 5 digits is a Minguo year and month. 6 to 8 digits is a full date,
                        // or a calendar year and month when the length is 6.
                        switch (tempDate.Length)
                        {
                            // With no digits or up to three, the value is a month when it is 1 to
                            // 12, a day when it is 13 to 31 or missing, and a year, or year and
                            // month, when it is above 31.
                            case 0:                           //任意三位 (月日重疊 - 所以以12 判斷)
                            case 1:
                            case 2:
                            case 3:
                                intMm = 0;
                                if (tempDate.Length > 0)
                                {
                                    // Converts the digits alone, so a leftover separator is
                                    // dropped.
                                    intMm = Convert.ToInt32(tempDate);
                                }

                                // For a day, a year or no digits, the input gives no month. The
                                // month comes from the session, or from the current month when the
                                // session value is missing, not a number or not positive.
                                if (intMm > 12 | intMm == 0)                   //卡在12與0之外 = 日，月從原來期間取得
                                {
                                    if (Session_Month != null && HttpContext.Current.Session[Session_Month] != null)
                                    {
                                        try
                                        {
                                            Mm = Convert.ToInt32(HttpContext.Current.Session[Session_Month]);
                                            if (Mm <= 0)
                                            {
                                                Mm = DateAndTime.Now.Month;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            Mm = DateAndTime.Now.Month;
                                        }
                                    }
                                    else
                                    {
                                        Mm = DateAndTime.Now.Month;
                                    }

                                    if (intMm > 31)          //輸入格式為 年月
                                    {
                                        // From 300 up, the last digit is the month and the rest
                                        // the year, so "987" gives year 98 and month 7, which
                                        // becomes 2009/07 later. From 32 to 299, the whole number
                                        // is the year and the month stays the session or current
                                        // one, so "113" gives year 2024.
                                        if (intMm >= 300)
                                        {
                                            Mm = intMm % 10;

                                            Yyy = (intMm - Mm) / 10;
                                        }
                                        else
                                        {
                                            Yyy = intMm;
                                        }

                                    }
                                    else                     //單純輸入日
                                    {
                                        // A value from 13 to 31 becomes the day, unless Day was
                                        // passed negative, in which case the caller's forced day
                                        // is kept.
                                        if (tempDate.Length > 0 && Day >= 0)
                                        {
                                            Day = intMm;
                                        }

                                        if (Session_Year != null && HttpContext.Current.Session[Session_Year] != null)
                                        {
                                            try
                                            {
                                                // A session year that is missing, not positive or
                                                // not a number falls back to the current calendar
                                                // year.
                                                Yyy = Convert.ToInt32(HttpContext.Current.Session[Session_Year]);
                                                if (Yyy <= 0)
                                                {
                                                    Yyy = DateAndTime.Now.Year;
                                                }
                                                // C# ranks | above &&, so this test reads: no
                                                // digits, no day, and a session year (taken as
                                                // Minguo) that falls before the current year, or in
                                                // it with a month before the current one. In that
                                                // case the day becomes 31, which is cut back to the
                                                // month's last day later.
                                                if (intMm <= 0 && Day == 0 && Yyy + 1911 < DateAndTime.Now.Year | (Yyy + 1911 == DateAndTime.Now.Year && Mm < DateAndTime.Now.Month))
                                                {
                                                    Day = 31;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                Yyy = DateAndTime.Now.Year;
                                            }
                                        }
                                        else
                                        {
                                            Yyy = DateAndTime.Now.Year;
                                        }
                                    }
                                }
                                else
                                {
                                    // A value from 1 to 12 is the month. The day stays at the Day
                                    // argument and is decided after the switch.
                                    Mm = intMm;
                                    if (Session_Year != null && HttpContext.Current.Session[Session_Year] != null)
                                    {
                                        try
                                        {
                                            Yyy = Convert.ToInt32(HttpContext.Current.Session[Session_Year]);
                                            if (Yyy <= 0)
                                            {
                                                Yyy = DateAndTime.Now.Year;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            Yyy = DateAndTime.Now.Year;
                                        }
                                    }
                                    else
                                    {
                                        Yyy = DateAndTime.Now.Year;
                                    }
                                }
                                break;
                            case 4:
                            case 5:                         //case 字首為"年份", 或為月份 104-7 98-7
                                Yyy = Convert.ToInt32(Strings.Left(tempDate, tempDate.Length - 2));
                                if (tempDate.Length == 4)
                                {
                                    // A leading pair of 12 or less means month and day, so "0305"
                                    // or "3/5" gives month 3, day 5 in the session or current
                                    // year.
                                    if (Yyy <= 12)          //輸入格式為 月 + 日
                                    {
                                        Mm = Yyy;
                                        Day = Convert.ToInt32(Strings.Right(tempDate, 2));

                                        if (Session_Year != null && HttpContext.Current.Session[Session_Year] != null)
                                        {
                                            try
                                            {
                                                Yyy = Convert.ToInt32(HttpContext.Current.Session[Session_Year]);
                                                if (Yyy <= 0)
                                                {
                                                    Yyy = DateAndTime.Now.Year;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                Yyy = DateAndTime.Now.Year;
                                            }
                                        }
                                        else
                                        {
                                            Yyy = DateAndTime.Now.Year;
                                        }
                                    }
                                    else if (Yyy == 20 | Yyy == 19)                    //輸入格式為日曆年
                                    {
                                        // A leading 19 or 20 means all four digits are a calendar
                                        // year, such as "2024". The month then comes from the
                                        // session or the clock.
                                        Yyy = Convert.ToInt32(tempDate);
                                        if (Session_Month != null && HttpContext.Current.Session[Session_Month] != null)
                                        {
                                            try
                                            {
                                                Mm = Convert.ToInt32(HttpContext.Current.Session[Session_Month]);
                                                if (Mm <= 0)
                                                {
                                                    Mm = DateAndTime.Now.Month;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                Mm = DateAndTime.Now.Month;
                                            }
                                        }
                                        else
                                        {
                                            Mm = DateAndTime.Now.Month;
                                        }
                                    }
                                    else                    // A two-digit Minguo year and month, such as 98-7
                                    {
                                        Mm = Convert.ToInt32(Strings.Right(tempDate, 2));
                                    }
                                }
                                else
                                {
                                    // With five digits, the first three are a Minguo year and the
                                    // last two the month, so "113-3" becomes "11303": year 113,
                                    // month 3.
                                    Mm = Convert.ToInt32(Strings.Right(tempDate, 2));
                                }
                                break;
                            case 6:
                            case 7:
                            case 8:
                                // The last four digits are month and day, and the rest is the
                                // year: "1130305" gives 113, "20240305" gives 2024, and "980305"
                                // gives 98.
                                Yyy = Convert.ToInt32(Strings.Left(tempDate, tempDate.Length - 4));

                                // A six-digit value starting with 19 or 20 is read as a calendar
                                // year and month instead, so "202403" gives 2024/03. The day is
                                // then decided after the switch.
                                if (tempDate.Length == 6 && (Yyy == 20 | Yyy == 19))
                                {
                                    Yyy = Convert.ToInt32(Strings.Left(tempDate, 4));
                                    Mm = Convert.ToInt32(Strings.Right(tempDate, 2));
                                }
                                else
                                {
                                    // Mid is 1-based, so starting at Length - 3 takes the fourth-
                                    // and third-to-last digits, which hold the month.
                                    Mm = Convert.ToInt32(Strings.Mid(tempDate, tempDate.Length - 3, 2));

                                    // A negative Day overrides the day digits in the input.
                                    if (Day < 0)
                                    {
                                        Day = Day * -1;
                                    }
                                    else
                                    {
                                        Day = Convert.ToInt32(Strings.Right(tempDate, 2));
                                    }
                                }
                                break;
                            // More than eight digits, as from text with a time part: only the
                            // first eight are used, as yyyyMMdd, and the rest are ignored.
                            default:
                                Yyy = Convert.ToInt32(Strings.Left(tempDate, 4));
                                Mm = Convert.ToInt32(Strings.Mid(tempDate, 5, 2));

                                Day = Convert.ToInt32(Strings.Mid(tempDate, 7, 2));
                                break;
                        }

                        // Any year below 1911 is read as Minguo, so 113 becomes 2024 and 98
                        // becomes 2009.
                        if (Yyy < 1911) Yyy = Yyy + 1911;

                        // A month past 12 rolls into later years, so month 14 of 2024 becomes
                        // month 2 of 2025. Below 1, it rolls back, so month 0 becomes month 12 of
                        // the year before.
                        if (Mm > 12)
                        {
                            do
                            {
                                Yyy = Yyy + 1;
                                Mm = Mm - 12;
                            } while (Mm > 12);
                        }
                        else if (Mm < 1)
                        {
                            do
                            {
                                Yyy = Yyy - 1;
                                Mm = Mm + 12;
                            } while (Mm < 1);
                            if (Yyy < 0) Yyy = 0;
                        }

                        if (Day < 0) Day = Day * -1;
                        // When there is still no day, a month before the current one takes 31,
                        // which is cut to the month's end below. A later month takes day 1, and
                        // the current month takes today's day.
                        if (Day <= 0)
                        {
                            if (Yyy < DateAndTime.Now.Year | (Yyy == DateAndTime.Now.Year && Mm < DateAndTime.Now.Month))
                            {
                                Day = 31;
                            }
                            else if (Yyy > DateAndTime.Now.Year | (Yyy == DateAndTime.Now.Year && Mm > DateAndTime.Now.Month))
                            {
                                Day = 1;
                            }
                            else
                            {
                                Day = DateAndTime.Now.Day;
                            }
                        }

                        // Only days above 28 can pass a month's end, so only those are checked:
                        // day 31 in February 2023 becomes 28.
                        if (Day > 28)
                        {
                            intx = DateTime.DaysInMonth(Yyy, Mm);
                            if (Day > intx)
                            {
                                Day = intx;
                            }
                        }

                        // Each part is zero-padded and cut from the right, which gives fixed
                        // "yyyy/MM/dd" text. A year longer than four digits keeps only its last
                        // four.
                        parDate = Strings.Right("0000" + Yyy, 4) + "/" + Strings.Right("0" + Mm, 2) + "/" + Strings.Right("0" + Day, 2);

                        if (Information.IsDate(parDate))
                            return parDate;
                    }
                }
                catch (Exception e)
                {
                    // Conversion failures and a missing HttpContext or session end up here. The
                    // message is kept only in a local variable, so the caller sees just the empty
                    // string.
                    ErrMsg = e.Message;
                }
                return string.Empty;
            }
        }
        #endregion
    }
}
