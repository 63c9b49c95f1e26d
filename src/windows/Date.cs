using System;
using System.Globalization;
namespace windows
{
    public static class Date
    {
        /// <summary>
        /// DayOfWeek.ToString gives the enum member name whatever the culture, so these English
        /// cases always match. The default branch cannot be reached for the seven enum values.
        /// </summary>
        public static string GetWeek()
        {
            //获取当前星期时时，要用到DateTime的匿名定义“DayOfWeek”属性，该属
            //性是一个枚举类型成员
            DateTime temdate = DateTime.Today;
            switch (temdate.DayOfWeek.ToString())
            {
                case "Monday":
                    return "星期一";//输出结果
                case "Tuesday":
                    return "星期二";
                case "Wednesday":
                    return "星期三";
                case "Thursday":
                    return "星期四";
                case "Friday":
                    return "星期五";
                case "Saturday":
                    return "星期六";
                case "Sunday":
                    return "星期日";
                default:
                    return "";

            }

        }

        /// <summary>
        /// 获取农历日期
        /// </summary>
        public static string ChineseDate()
        {
            // In a leap year GetMonth counts the leap month in sequence (1 to 13), and
            // GetLeapMonth gives its index. For example, a leap month after month 4 gives
            // leapMonth 5, and month 5 prints as "闰4月".
            ChineseLunisolarCalendar cc = new ChineseLunisolarCalendar();
            //获得年，月，日
            int year = cc.GetYear(DateTime.Now);
            int month = cc.GetMonth(DateTime.Now);
            int day = cc.GetDayOfMonth(DateTime.Now);
            //判断当月是否存在闰月，若存在，则获取当年闰月月份；否则，获取0；
            int leapMonth = cc.GetLeapMonth(year);
            if (leapMonth > 0)
            {
                if (month == leapMonth)
                {
                    return string.Format("闰{0}月{1}", month - 1, day);
                }
                else
                {
                    // Slots after the leap slot print one month back; the ones before it
                    // print as they are.
                    if (month > leapMonth)
                    {
                        return string.Format("{0}月{1}日", month - 1, day);
                    }
                    else
                    {
                        return string.Format("{0}月{1}日", month, day);
                    }
                }
            }
            else
            {
                return string.Format("{0}月{1}日", month, day);
            }
        }

    }
}
