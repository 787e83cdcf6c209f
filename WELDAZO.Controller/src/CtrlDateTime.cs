/*
 * Formats dates into the text layouts picked by a DateTimeFormat value and converts between
 * calendar and Minguo years, which differ by 1911. It also works out the first and last day of a
 * year, a month, a ten-day period or a Monday-to-Sunday week. The public GetString and
 * GetChineseWordOfWeek overloads all go through two private helpers that take the date by ref.
 * Several methods build an unpadded "year/month/day" string and read it back with DateTime.Parse,
 * so those results follow the current culture. ToCorrectDateString passes its text to
 * ToolsFun.WebDateFun.StrToDate.
 */
using System;
using Microsoft.VisualBasic;
namespace WELDAZO.Controller
{
    /*方法說明
     *1.GetString 將日期轉成指定的顯示格式(Enum:DateTimeFormat)
     * */
    public class CtrlDateTime
    {
        /// <summary>
        /// DateTimeFormat.Default uses this pattern, and so does the one-argument GetString. In a
        /// .NET custom format, "/" and ":" are replaced by the current culture's date and time
        /// separators.
        /// </summary>
        private static readonly string _defaultDateTimeFormat = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// 取得日期時間字串
        /// </summary>
        /// <param name="dtime"></param>
        /// <param name="_format"></param>
        /// <returns></returns>
        private static string _GetString(ref DateTime dtime, DateTimeFormat _format)
        {
            // d stays empty when _format matches none of the cases below. GetString(DateTime,
            // DateTimeFormat) checks for that empty result and then falls back to
            // DateTime.ToString().
            string d = string.Empty;

            switch (_format)
            {
                case DateTimeFormat.Default:
                    d = dtime.ToString(_defaultDateTimeFormat);
                    break;
                case DateTimeFormat.LongTime:
                    d = dtime.ToString("HH:mm:ss");
                    break;
                case DateTimeFormat.Year:
                    d = dtime.ToString("yyyy");
                    break;
                case DateTimeFormat.Month:
                    d = dtime.ToString("MM");
                    break;
                case DateTimeFormat.Day:
                    d = dtime.ToString("dd");
                    break;
                case DateTimeFormat.Hour24:
                    d = dtime.ToString("HH");
                    break;
                case DateTimeFormat.Hour12:
                    d = dtime.ToString("hh");
                    break;
                case DateTimeFormat.Minute:
                    d = dtime.ToString("mm");
                    break;
                case DateTimeFormat.Second:
                    d = dtime.ToString("ss");
                    break;
                case DateTimeFormat.MiliSecond:
                    d = dtime.ToString("fff");
                    break;
                case DateTimeFormat.ChineseYear:
                    // The Minguo year is the calendar year minus 1911, so a date in 2024 gives
                    // "113". A year before 1912 gives zero or a negative number.
                    d = (dtime.Year - 1911).ToString();
                    break;
                case DateTimeFormat.ChineseDateTime:
                    // Only the year is computed here; month, day and time come from the custom
                    // format, giving text shaped like "113/03/05 14:07:09".
                    d = (dtime.Year - 1911).ToString() + dtime.ToString("/MM/dd HH:mm:ss");
                    break;
                case DateTimeFormat.ChineseDate:
                    d = (dtime.Year - 1911).ToString() + dtime.ToString("/MM/dd");
                    break;
                case DateTimeFormat.ShortDate:
                    d = dtime.ToString("yyyy/MM/dd");
                    break;
                case DateTimeFormat.ShortTime:
                    // The 12-hour "hh" with its AM/PM marker, so 21:00 prints as "09:00:00 PM".
                    d = dtime.ToString("hh:mm:ss tt");
                    break;
                case DateTimeFormat.YearAndMonth:
                    d = dtime.ToString("yyyy/MM");
                    break;
                case DateTimeFormat.ChineseYearAndMonth:
                    // No separator is placed between year and month, so March 2024 gives "11303".
                    // YearAndMonth, by contrast, gives "2024/03".
                    d = (dtime.Year - 1911).ToString() + dtime.ToString("MM");
                    break;
                case DateTimeFormat.MonthAndDay:
                    d = dtime.ToString("MM/dd");
                    break;
            }
            return d;
        }

        /// <summary>
        /// 取得指定日期的中文寫法
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private static string _GetChineseWordOfWeek(ref DateTime d)
        {
            // Returns one character for the weekday: the numeral one to six for Monday to
            // Saturday, and a separate character for Sunday. The default branch is reached only
            // for a DayOfWeek value outside the seven named days.
            switch (d.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return "一";
                case DayOfWeek.Tuesday:
                    return "二";
                case DayOfWeek.Wednesday:
                    return "三";
                case DayOfWeek.Thursday:
                    return "四";
                case DayOfWeek.Friday:
                    return "五";
                case DayOfWeek.Saturday:
                    return "六";
                case DayOfWeek.Sunday:
                    return "日";
                default:
                    return string.Empty;
            }
        }

        public static string GetString(DateTime dtime)
        {
            return _GetString(ref dtime, DateTimeFormat.Default);
        }

        /// <summary>
        /// 取得期格式化後的日期時間型態
        /// </summary>
        /// <param name="dtime"></param>
        /// <param name="_Format"></param>
        /// <returns></returns>
        public static string GetString(DateTime dtime, DateTimeFormat _Format)
        {
            // The value returned here is already formatted text, so it is returned as it is.
            string format = _GetString(ref dtime, _Format);

            // Only a DateTimeFormat with no case in _GetString produces an empty string. In that
            // case the culture's default DateTime.ToString() text is returned.
            if (format == string.Empty)
                return dtime.ToString();
            else
                return format;
        }

        /// <summary>
        /// Unlike the DateTime overload, this one has no fallback. It returns an empty string both
        /// for text that IsDate rejects and for a format with no case in _GetString.
        /// </summary>
        public static string GetString(string timestring, DateTimeFormat _Format)
        {
            if (Information.IsDate(timestring))
            {
                DateTime d = DateTime.Parse(timestring);
                return _GetString(ref d, _Format);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 將日期字串轉換為當日零時的日期時間
        /// </summary>
        /// <returns></returns>
        public static DateTime GetDateTimeByShortDate(string ShortDate)
        {
            // The text is checked with IsDate, then " 00:00:00" is appended before parsing, so
            // "2024/3/5" becomes midnight of that day. Text that fails IsDate throws a plain
            // Exception with a fixed message.
            if (Information.IsDate(ShortDate))
                return DateTime.Parse(string.Format("{0} 00:00:00", ShortDate));
            else
                throw new Exception("參數不是正確的日期字串。");
        }

        /// <summary>
        /// 取得年份(傳入值必需為被為"民國"年制)
        /// </summary>
        /// <param name="ChineseYear"></param>
        /// <returns></returns>
        public static int GetYear(int ChineseYear)
        {
            // Adds 1911 to turn a Minguo year into a calendar year, so 113 gives 2024. No range
            // check is made.
            return ChineseYear + 1911;
        }

        public static int GetYear(object ChineseYear)
        {
            // A value that IsNumeric accepts is converted with Convert.ToInt32 and offset by 1911.
            // Anything else gives 0 instead of an exception.
            if (Information.IsNumeric(ChineseYear)) return Convert.ToInt32(ChineseYear) + 1911;
            return 0;

        }

        /// <summary>
        /// 將日曆年年取出轉換為民國年
        /// </summary>
        /// <param name="Date"></param>
        /// <returns></returns>
        public static Int16 GetYearOfChinese(int Year)
        {
            // Years up to 1911 return 0, and 2024 gives 113. The result must fit in Int16, so any
            // year above 34678 (32767 + 1911) makes Convert.ToInt16 throw OverflowException.
            if (Year > 1911)
            {
                return Convert.ToInt16(Year - 1911);
            }
            else
                return 0;
        }

        public static Int16 GetYearOfChinese(object Year)
        {
            // This overload has no lower bound. The value is first converted to Int16, so anything
            // above 32767 throws OverflowException. A year below 1912 gives zero or a negative
            // result, for example 1900 gives -11.
            if (Information.IsNumeric(Year)) return Convert.ToInt16(Convert.ToInt16(Year) - 1911);
            return 0;
        }

        /// <summary>
        /// 取得指定西元年的年份起始日(20XX/01/01)
        /// </summary>
        /// <param name="Year"></param>
        /// <returns></returns>
        public static string GetBeginDateOfYear(int Year)
        {
            // The text is built without parsing or padding, so 2024 gives "2024/1/1", and any int
            // is accepted.
            return string.Format("{0}/1/1", Year.ToString());
        }

        /// <summary>
        /// 取得指定西元年的的年份結束日(20XX/12/31)
        /// </summary>
        /// <param name="Year"></param>
        /// <returns></returns>
        public static string GetEndDateOfYear(int Year)
        {
            // Like GetBeginDateOfYear, this builds the text directly, so 2024 gives "2024/12/31".
            return string.Format("{0}/12/31", Year.ToString());
        }

        /// <summary>
        /// 取得指定之年月份起始日
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <returns></returns>
        public static string GetBeginDateOfMonth(int Year, int Month)
        {
            // An out-of-range month returns an empty string here, whereas GetEndDateOfMonth throws
            // for the same input. Math.Abs turns a negative year positive before the text is
            // built.
            if (Month < 1 || Month > 12)
                return string.Empty;
            string d = string.Format("{0}/{1}/1", Math.Abs(Year).ToString(), Month.ToString());
            // DateTime.Parse reads the built text in the current culture, and ToShortDateString
            // writes it back in that culture's short-date pattern. The returned text can therefore
            // differ in shape from "year/month/1".
            DateTime t = DateTime.Parse(d);
            return t.ToShortDateString();
        }

        /// <summary>
        /// 取得指定之年月份結束日
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <returns></returns>
        public static string GetEndDateOfMonth(int Year, int Month)
        {
            if (Month < 1 || Month > 12)
                throw new Exception("月份必須輸入 1 ~ 12 之間的數字，不可落在範圍之外");
            // DaysInMonth gives the last day and accounts for leap years: February 2024 gives 29
            // and February 2023 gives 28. A year outside 1 to 9999 makes it throw
            // ArgumentOutOfRangeException.
            string d = string.Format("{0}/{1}/{2}", Year.ToString(), Month.ToString(), DateTime.DaysInMonth(Year, Month).ToString());

            // The date goes through DateTime.Parse and back, so the result follows the culture's
            // short-date pattern. The DateTime overload below instead returns the raw
            // "year/month/day" text.
            return DateTime.Parse(d).ToShortDateString();
        }

        /// <summary>
        /// 取得指定之年月份結束日帶時分秒
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <returns></returns>
        public static string GetEndDateTimeOfMonth(int Year, int Month)
        {
            // The time is appended as fixed text after the culture-formatted date. The month range
            // check of GetEndDateOfMonth still applies.
            return GetEndDateOfMonth(Year, Month) + " 23:59:59";
        }

        /// <summary>
        /// 取得指定之年月份結束日
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <returns></returns>
        public static string GetEndDateOfMonth(DateTime obj)
        {
            // The parts are not padded, so any day in February 2024 gives "2024/2/29". The time
            // part of obj is ignored.
            return string.Format("{0}/{1}/{2}", obj.Year.ToString(), obj.Month.ToString(), DateTime.DaysInMonth(obj.Year, obj.Month).ToString());
        }

        /// <summary>
        /// 取得指定日期的中文寫法
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static string GetChineseWordOfWeek(DateTime d)
        {
            return _GetChineseWordOfWeek(ref d);
        }

        /// <summary>
        /// 取得指定日期的中文寫法
        /// </summary>
        /// <param name="ShortDate"></param>
        /// <returns></returns>
        public static string GetChineseWordOfWeek(string ShortDate)
        {
            // The empty catch swallows text that DateTime.Parse cannot read, null included, so
            // such input gives an empty string instead of an exception.
            try
            {
                DateTime d = DateTime.Parse(ShortDate);
                return _GetChineseWordOfWeek(ref d);
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// 取得指定 年月其期別 的起迄日期值
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <param name="p"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        public static void SetBeginAndEndDateByPeriod(int Year, int Month, Periods p, ref DateTime BeginDate, ref DateTime EndDate)
        {
            // A period is described by its first day plus an offset to its last day, so EndDate is
            // _BeginDayOfMonth + _EndDayOfMonth. The defaults cover days 1 to 10, and any Periods
            // value without its own case keeps them.
            var _BeginDayOfMonth = 1;
            var _EndDayOfMonth = 9;

            switch (p)
            {
                case Periods.The_first_ten_day_period_of_a_month:
                    break;
                case Periods.The_middle_ten_days_of_a_month:
                    _BeginDayOfMonth = 11;
                    break;
                case Periods.The_last_third_part_of_a_month:
                    _BeginDayOfMonth = 21;
                    // The offset is the month length minus 21, so the last period ends on the
                    // month's final day. A 29-day February gives 21 + 8 = 29, and a 31-day month
                    // gives 21 + 10 = 31. A month outside 1 to 12 throws from GetEndDateOfMonth.
                    _EndDayOfMonth = DateTime.Parse(GetEndDateOfMonth(Year, Month)).Day - 21;
                    break;
                default:
                    break;
            }
            // Both dates are rebuilt from text with DateTime.Parse, so they come back at midnight.
            // The incoming BeginDate and EndDate values are overwritten without being read.
            BeginDate = DateTime.Parse(string.Format("{0}/{1}/{2}", Year, Month, _BeginDayOfMonth));
            EndDate = DateTime.Parse(string.Format("{0}/{1}/{2}", Year, Month, _BeginDayOfMonth + _EndDayOfMonth));
        }

        /// <summary>
        /// 從日期時間取得所屬的期別
        /// </summary>
        /// <param name="datetimeObj"></param>
        /// <returns>Periods.The_first_ten_day_period_of_a_month</returns>
        public static Periods GetPeriodByDateTime(DateTime datetimeObj)
        {
            // The day of the month alone picks the period: days 1-10 are the first, 11-20 the
            // middle, and 21 onward the last. The two methods after this one use the same split.
            int td = datetimeObj.Day;

            if (td <= 10) return Periods.The_first_ten_day_period_of_a_month;
            else if (td > 10 & td <= 20) return Periods.The_middle_ten_days_of_a_month;
            else return Periods.The_last_third_part_of_a_month;
        }

        /// <summary>
        /// 取得指定日期所屬的期別的起始日
        /// </summary>
        /// <param name="datetimeObj"></param>
        /// <returns></returns>
        public static DateTime GetBeginDateOfPeriodByDateTime(DateTime datetimeObj)
        {
            int td = datetimeObj.Day;

            if (td <= 10) return new DateTime(datetimeObj.Year, datetimeObj.Month, 1);
            else if (td >= 11 & td <= 20) return new DateTime(datetimeObj.Year, datetimeObj.Month, 11);
            else return new DateTime(datetimeObj.Year, datetimeObj.Month, 21);
        }

        /// <summary>
        /// 取得指定日期所屬的期別的結束日
        /// </summary>
        /// <param name="datetimeObj"></param>
        /// <returns></returns>
        public static DateTime GetEndDateByPeriodByDateTime(DateTime datetimeObj)
        {
            int td = datetimeObj.Day;

            // The first two periods end on fixed days, 10 and 20. The last ends on the month's
            // final day, found by parsing the text from GetEndDateOfMonth(DateTime).
            if (td <= 10) return new DateTime(datetimeObj.Year, datetimeObj.Month, 10);
            else if (td >= 11 & td <= 20) return new DateTime(datetimeObj.Year, datetimeObj.Month, 20);
            else return DateTime.Parse(GetEndDateOfMonth(datetimeObj));
        }

        /// <summary>
        /// 取得指定年月份的天數
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <returns></returns>
        public static int GetDaysOfMonth(int Year, int Month)
        {
            // The month's last date is parsed and its day taken, so a month outside 1 to 12 throws
            // the Exception from GetEndDateOfMonth.
            return DateTime.Parse(GetEndDateOfMonth(Year, Month)).Day;
        }

        /// <summary>
        /// 依據指定日期取得週起日
        /// </summary>
        /// <param name="now"></param>
        /// <returns>回傳週起日的日期部份(時分秒都被固定於午夜00點)</returns>
        public static DateTime GetBeginDateOfWeek(DateTime now)
        {
            // The time part is dropped first, so the result is at midnight. Weeks run Monday to
            // Sunday, and diff counts the days since Monday, so a Sunday steps back six days to
            // the Monday before it.
            DateTime sd = new DateTime(now.Year, now.Month, now.Day);
            int diff = 0;
            switch (now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    break;
                case DayOfWeek.Tuesday:
                    diff = 1;
                    break;
                case DayOfWeek.Wednesday:
                    diff = 2;
                    break;
                case DayOfWeek.Thursday:
                    diff = 3;
                    break;
                case DayOfWeek.Friday:
                    diff = 4;
                    break;
                case DayOfWeek.Saturday:
                    diff = 5;
                    break;
                case DayOfWeek.Sunday:
                    diff = 6;
                    break;
            }

            return sd.AddDays(-1 * diff);
        }

        /// <summary>
        /// 依據指定日期取得週迄日
        /// </summary>
        /// <param name="now"></param>
        /// <returns>回傳週迄日的日期部份(時分秒都被固定於午夜00點)</returns>
        public static DateTime GetEndDateOfWeek(DateTime now)
        {
            // Here diff counts the days left until Sunday, so a Monday moves forward six days and
            // a Sunday returns itself, at midnight.
            DateTime sd = new DateTime(now.Year, now.Month, now.Day);
            int diff = 0;
            switch (now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    diff = 6;
                    break;
                case DayOfWeek.Tuesday:
                    diff = 5;
                    break;
                case DayOfWeek.Wednesday:
                    diff = 4;
                    break;
                case DayOfWeek.Thursday:
                    diff = 3;
                    break;
                case DayOfWeek.Friday:
                    diff = 2;
                    break;
                case DayOfWeek.Saturday:
                    diff = 1;
                    break;
                case DayOfWeek.Sunday:
                    diff = 0;
                    break;
            }

            return sd.AddDays(diff);

        }

        /// <summary>
        /// 取得目前時間的時間戳值
        /// </summary>
        /// <returns></returns>
        public static Int64 GetCurrentTimestamp()
        {
            // Returns ticks of the local clock: 100-nanosecond units counted from the start of
            // year 1.
            DateTime d = DateTime.Now;
            return d.Ticks;
        }

        /// <summary>
        /// 格式化傳入的日期時間字串, 使其變為標準格式
        /// </summary>
        /// <param name="DateString"></param>
        /// <returns></returns>
        public static string ToCorrectDateString(string DateString)
        {
            // Day keeps its default of 0, so StrToDate chooses the day itself. The result is
            // "yyyy/MM/dd" text, or an empty string when the input cannot be read.
            return ToolsFun.WebDateFun.StrToDate(DateString);
        }

    }


}
