using System;
using System.Collections.Generic;
using WELDAZO.Controller;
using Xunit;

namespace WELDAZO.Tests
{
    /// <summary>
    /// Jobs 19 to 22 and 26: config, dates, numbers, strings, JSON and ExceptionBox.
    /// </summary>
    public class ValueHelperTests
    {
        /// <summary>
        /// Reaches CtrlVerify's protected ID check, as a site's subclass does.
        /// </summary>
        private class IdCheck : CtrlVerify
        {
            /// <summary>
            /// A nested subclass is the route to the protected static IsTaiwanIdentityNumber, since
            /// ValueHelperTests itself does not derive from CtrlVerify.
            /// </summary>
            public static bool Check(string id)
            {
                return IsTaiwanIdentityNumber(id);
            }
        }

        [Fact]
        public void WebConfigReadsSettingsAnyCaseAndConnectionStrings()
        {
            // The lower-case key still finds the setting, so lookup ignores case, and a missing
            // key yields an empty string rather than null or an exception.
            Assert.Equal("test-key", CtrlWebConfig.GetAppSetting("encryptkey"));
            Assert.Equal(string.Empty, CtrlWebConfig.GetAppSetting("NoSuchKey"));
            string main = CtrlWebConfig.GetConnectionString("Main");
            Assert.Contains("Initial Catalog=BackEnd", main);
            // With no argument, and by index 1, the same "Main" string comes back, because index 0
            // holds LocalSqlServer, as the next assertion shows.
            Assert.Equal(main, CtrlWebConfig.GetConnectionString());
            Assert.Equal(main, CtrlWebConfig.GetConnectionString(1));
            Assert.Equal("LocalSqlServer", CtrlWebConfig.GetConnectionStrings()[0].Key);
            Assert.Throws<Exception>(() => CtrlWebConfig.GetConnectionString("Nope"));
        }

        [Fact]
        public void DateFormatsAndMinguoYears()
        {
            DateTime d = new DateTime(2024, 3, 5, 21, 4, 9);
            // The Minguo year is the Gregorian year minus 1911, so 2024 gives 113, with month and
            // day zero-padded.
            Assert.Equal("113/03/05", CtrlDateTime.GetString(d, DateTimeFormat.ChineseDate));
            Assert.Equal("113/03/05", CtrlDateTime.GetString(d, DateTimeFormat.中文年月日));
            Assert.Equal("2024/03/05 21:04:09", CtrlDateTime.GetString(d));
            // String input is parsed first; the year-and-month form joins Minguo year and
            // two-digit month with no separator, and text that does not parse gives an empty
            // string.
            Assert.Equal("11303", CtrlDateTime.GetString("2024/03/05", DateTimeFormat.ChineseYearAndMonth));
            Assert.Equal("09:04:09 PM", CtrlDateTime.GetString("2024/03/05 21:04:09", DateTimeFormat.ShortTime));
            Assert.Equal(string.Empty, CtrlDateTime.GetString("not a date", DateTimeFormat.Year));
            Assert.Equal(2024, CtrlDateTime.GetYear(113));
            Assert.Equal(0, CtrlDateTime.GetYear("x"));
            // Years before 1912 have no Minguo year and map to 0; 2024-03-05 is a Tuesday, hence
            // 二.
            Assert.Equal((short)0, CtrlDateTime.GetYearOfChinese(1900));
            Assert.Equal("二", CtrlDateTime.GetChineseWordOfWeek(d));
        }

        [Fact]
        public void MonthBoundsTenDayPeriodsAndWeeks()
        {
            // 2024 is a leap year. An out-of-range month gives an empty begin date, while month 0
            // for the end date throws.
            Assert.Equal(29, CtrlDateTime.GetDaysOfMonth(2024, 2));
            Assert.Equal("2024/2/29", CtrlDateTime.GetEndDateOfMonth(new DateTime(2024, 2, 3)));
            Assert.Equal(string.Empty, CtrlDateTime.GetBeginDateOfMonth(2024, 13));
            Assert.Throws<Exception>(() => CtrlDateTime.GetEndDateOfMonth(2024, 0));

            DateTime begin = DateTime.MinValue, end = DateTime.MinValue;
            // Periods split a month after the 10th and the 20th: the last third of February 2024
            // runs 21 to 29 and the middle third ends on the 20th, both bounds written through
            // ref.
            CtrlDateTime.SetBeginAndEndDateByPeriod(2024, 2, Periods.The_last_third_part_of_a_month, ref begin, ref end);
            Assert.Equal(new DateTime(2024, 2, 21), begin);
            Assert.Equal(new DateTime(2024, 2, 29), end);
            CtrlDateTime.SetBeginAndEndDateByPeriod(2024, 2, Periods.The_middle_ten_days_of_a_month, ref begin, ref end);
            Assert.Equal(new DateTime(2024, 2, 20), end);

            Assert.Equal(Periods.The_middle_ten_days_of_a_month, CtrlDateTime.GetPeriodByDateTime(new DateTime(2024, 2, 20)));
            // The ByDateTime variants pick the period from the day, so the 25th lands in 21 to 29.
            Assert.Equal(new DateTime(2024, 2, 21), CtrlDateTime.GetBeginDateOfPeriodByDateTime(new DateTime(2024, 2, 25)));
            Assert.Equal(new DateTime(2024, 2, 29), CtrlDateTime.GetEndDateByPeriodByDateTime(new DateTime(2024, 2, 25)));
            // Weeks run Monday to Sunday and drop the time: Sunday 2024-03-10 at noon belongs to
            // the week starting Monday the 4th.
            Assert.Equal(new DateTime(2024, 3, 4), CtrlDateTime.GetBeginDateOfWeek(new DateTime(2024, 3, 10, 12, 0, 0)));
            Assert.Equal(new DateTime(2024, 3, 10), CtrlDateTime.GetEndDateOfWeek(new DateTime(2024, 3, 4)));
        }

        [Fact]
        public void LooseDateInputInEitherCalendar()
        {
            // Minguo or Gregorian input, with slashes, dashes or 年月日 marks, all come out as
            // yyyy/MM/dd.
            Assert.Equal("2024/03/05", CtrlDateTime.ToCorrectDateString("113/3/5"));
            Assert.Equal("2024/03/05", CtrlDateTime.ToCorrectDateString("2024-03-05"));
            Assert.Equal("2024/03/05", CtrlDateTime.ToCorrectDateString("113年3月5日"));
            // An overflowing month rolls forward: 113 is 2024, and month 14 becomes February 2025.
            Assert.Equal("2025/02/05", CtrlDateTime.ToCorrectDateString("1131405"));
            Assert.Equal(string.Empty, CtrlDateTime.ToCorrectDateString(string.Empty));
        }

        [Fact]
        public void MoneyNumeralsSetsAndStrings()
        {
            // Digits past the given count are rounded, but trailing zeros are not padded, so
            // 1234.5 keeps one decimal; unparsable text formats as "0".
            Assert.Equal("1,234,567.89", CtrlMath.GetThousandSymbleMoneyValue(1234567.891, 2));
            Assert.Equal("1,234.5", CtrlMath.GetThousandSymbleMoneyValue(1234.5m, 2));
            Assert.Equal("1,235", CtrlMath.GetThousandSymbleMoneyValue("1234.6", 0));
            Assert.Equal("0", CtrlMath.GetThousandSymbleMoneyValue("abc", 2));
            Assert.Equal(1234.5, CtrlMath.GetValue("1,234.5"));
            // Zero digits are left out with no 零 filler, and the leading one before 拾 is kept, as
            // 壹拾萬 for 100000 shows.
            Assert.Equal("壹佰貳拾參", CtrlMath.ToChineseUpperCaseString(123));
            Assert.Equal("壹萬貳仟", CtrlNumber.ToChineseUpperCaseString(12000));
            Assert.Equal("壹拾萬", CtrlNumber.ToChineseUpperCaseString(100000));
            Assert.Equal("貳拾壹億肆仟柒佰肆拾捌萬參仟陸佰肆拾柒", CtrlNumber.ToChineseUpperCaseString(int.MaxValue));

            // FindNotIn keeps the elements of the first sequence absent from the second, in order,
            // for int arrays and short lists alike.
            Assert.Equal(new[] { 1, 3 }, CtrlInteger.FindNotIn(new[] { 1, 2, 3 }, new[] { 2 }));
            Assert.Equal(new short[] { 5 }, CtrlInteger.FindNotIn(new List<short> { 4, 5 }, new List<short> { 4 }));

            string mode = "login=abc&page=1&bad&x=y=z&page=2";
            // Pairs split on & and =; a repeated key returns its last value (page gives 2), keys
            // are case-sensitive, a piece without = is skipped and x=y=z yields empty.
            Assert.Equal("abc", CtrlString.GetModeParamValue(ref mode, "login"));
            Assert.Equal("2", CtrlString.GetModeParamValue(ref mode, "page"));
            Assert.Equal(string.Empty, CtrlString.GetModeParamValue(ref mode, "Login"));
            Assert.Equal(string.Empty, CtrlString.GetModeParamValue(ref mode, "x"));
            // A negative length still takes from the right, and a length past the end returns the
            // whole string.
            Assert.Equal("ef", CtrlString.Right("abcdef", -2));
            Assert.Equal("ab", CtrlString.Left("ab", 5));
            Assert.Equal(new[] { "a", "b" }, CtrlString.Split("a|b", "|"));
        }

        [Fact]
        public void ChecksJoiningListsAndSqlTypeNames()
        {
            // The upper bound is exclusive: 10 is outside 1 to 10, 9 is inside.
            Assert.False(CtrlVerify.GetNumberIsInRange(10, 1, 10));
            Assert.True(CtrlVerify.GetNumberIsInRange(9, 1, 10));
            // A null string fails the length check just as a string over the limit does.
            Assert.False(CtrlVerify.VerifyStringLength(null, 3));
            Assert.False(CtrlVerify.VerifyStringLength("abcd", 3));
            Assert.True(CtrlVerify.IsNullOrDBNull(DBNull.Value));
            Assert.True(CtrlVerify.IsDate("2024/03/05"));
            Assert.False(CtrlVerify.IsNumeric("12a"));
            Assert.True(IdCheck.Check("A123456789"));
            Assert.False(IdCheck.Check("A12345678X"));
            Assert.False(IdCheck.Check(string.Empty));

            // With false, a repeated value is dropped, so a, b, a joins as a,b; a value holding
            // the separator itself throws.
            StringOf s = new StringOf(",", false);
            s.Add("a");
            s.Add("b");
            s.Add("a");
            Assert.Equal("a,b", s.ToStringOf());
            Assert.Throws<Exception>(() => s.Add("c,d"));
            StringOf repeat = new StringOf(" AND ");
            repeat.Add("x=1");
            repeat.Add("x=1");
            repeat.Add("y=2");
            // After removing x=1 the count ends at one, leaving only y=2.
            repeat.Remove("x=1");
            Assert.Equal(1, repeat.Count);

            // Type names match in any case and the result follows the chosen language;
            // varchar(max) is not recognized and throws.
            Assert.Equal("long", CtrlCode.GetSqlColumnTypeInDotNet("BIGINT", CodeCategories.CSharp));
            Assert.Equal("Integer", CtrlCode.GetSqlColumnTypeInDotNet("int", CodeCategories.VisualBasic));
            Assert.Equal("Boolean", CtrlCode.GetSqlColumnTypeInDotNet("bit", CodeCategories.VisualBasic));
            Assert.Equal(DataType.Byte, CtrlCode.GetSqlColumnTypeInDataType("varbinary"));
            Assert.Equal(DataType.Decimal, CtrlCode.GetSqlColumnTypeInDataType("money"));
            Assert.Throws<Exception>(() => CtrlCode.GetSqlColumnTypeInDataType("varchar(max)"));
        }

        [Fact]
        public void JsonTextOfObjectsAndArrays()
        {
            JSONObject a = new JSONObject();
            a.Add("id", 5);
            a.Add("rate", 1.5);
            a.Add("name", "x y%");
            JSONObject b = new JSONObject();
            b.Add("id", (byte)6);
            JSONArray list = new JSONArray();
            list.Add(a);
            list.Add(b);

            // Int, double and byte values are written bare, strings quoted, and properties keep
            // insertion order; the space and percent sign in the name appear percent-escaped
            // twice, as %2520 and %2525.
            Assert.Equal("[{\"id\":5,\"rate\":1.5,\"name\":\"x%2520y%2525\"},{\"id\":6}]", list.ToString());
            Assert.Equal("[]", new JSONArray().ToString());
        }

        /// <summary>
        /// NoInlining keeps Thrower as its own stack frame, so the exception's trace names it as
        /// the throwing function.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Thrower()
        {
            throw new InvalidOperationException("boom");
        }

        [Fact]
        public void ExceptionBoxTellsMessageFunctionFileAndLine()
        {
            try
            {
                Thrower();
            }
            catch (Exception ex)
            {
                // ExceptionBox takes message, function, file and line from the caught exception,
                // and its ToString carries the exception type with the message.
                ExceptionBox box = new ExceptionBox(ex);
                Assert.Equal("boom", box.Message);
                Assert.Equal("Thrower", box.FunctionName);
                Assert.EndsWith("ValueHelperTests.cs", box.FileName);
                Assert.True(box.LineNumber > 0);
                Assert.Contains("InvalidOperationException: boom", box.ToString());
            }
        }
    }
}
