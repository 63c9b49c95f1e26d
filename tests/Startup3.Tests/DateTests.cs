using System;
using System.Globalization;
using ChineseLunar;
using Xunit;

namespace Startup3.Tests
{
    public class DateTests
    {
        [Fact]
        public void ChineseDatePrintsTodaysLunarMonthAndDay()
        {
            ChineseLunisolarCalendar cc = new ChineseLunisolarCalendar();
            DateTime now = DateTime.Now;
            Assert.Equal(0, cc.GetLeapMonth(cc.GetYear(now)));
            Assert.Equal(string.Format("{0}月{1}日", cc.GetMonth(now), cc.GetDayOfMonth(now)), windows.Date.ChineseDate());
        }

        [Fact]
        public void LunarDateMapsLeapYearSlotsBack()
        {
            //2023年闰二月是第3个月份
            LunarDate before = new LunarDate(new DateTime(2023, 3, 10));
            LunarDate leap = new LunarDate(new DateTime(2023, 3, 25));
            LunarDate after = new LunarDate(new DateTime(2023, 5, 1));
            Assert.Equal(2, before.LunarMonth);
            Assert.False(before.IsLeapMonth);
            Assert.Equal(2, leap.LunarMonth);
            Assert.True(leap.IsLeapMonth);
            Assert.Equal(3, after.LunarMonth);
            Assert.False(after.IsLeapMonth);
            Assert.Equal(12, after.LunarDay);
        }

        [Fact]
        public void LunarToSolarCountsTheLeapSlot()
        {
            Assert.Equal(new DateTime(2023, 3, 22), LunarDate.LunarToSolar(2023, 2, 1, true));
            Assert.Equal(new DateTime(2023, 4, 20), LunarDate.LunarToSolar(2023, 3, 1, false));
            Assert.Equal(new DateTime(2023, 2, 20), LunarDate.LunarToSolar(2023, 2, 1, false));
            Assert.Equal(new DateTime(2023, 1, 22), LunarDate.LunarToSolar(2023, 1, 1, false));
            //闰月之后的四月有30天，它的日数取自第5个月份
            Assert.Equal(new DateTime(2023, 6, 17), LunarDate.LunarToSolar(2023, 4, 30, false));
        }

        [Fact]
        public void LunarToSolarRejectsOutOfRange()
        {
            Assert.Throws<Exception>(() => LunarDate.LunarToSolar(1901, 1, 1, false));
            Assert.Throws<Exception>(() => LunarDate.LunarToSolar(2101, 1, 1, false));
            Assert.Throws<Exception>(() => LunarDate.LunarToSolar(2023, 13, 1, false));
            Assert.Throws<Exception>(() => LunarDate.LunarToSolar(2023, 1, 0, false));
            Assert.Throws<Exception>(() => LunarDate.LunarToSolar(2023, 1, 31, false));
            //闰二月只有29天
            Assert.Throws<Exception>(() => LunarDate.LunarToSolar(2023, 2, 30, true));
        }
    }
}
