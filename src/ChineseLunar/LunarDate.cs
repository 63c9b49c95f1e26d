namespace ChineseLunar
{
    using System;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Holds one Gregorian date with its lunar fields. Numbers are recomputed on every date change,
    /// and most strings on their first read.
    /// </summary>
    internal class LunarDate
    {
        private DateTime solarDate;
        private int lunarYear;
        private int lunarMonth;
        private int lunarDay;
        private bool isLeapMonth;
        private string ganzhiYear;
        private string zodiacAnimal;
        private string chineseYear;
        private string chineseMonth;
        private string chineseDay;
        private string weekdayName;
        private string constellation;
        private string constellationRange;
        private static ChineseLunisolarCalendar calendar;
        public static readonly string[] weekdayNames;
        public static readonly string[] dayNames;
        public static readonly string[] monthNames;
        public static readonly string[] constellationNames;
        public static readonly string[] constellationRanges;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LunarDate(DateTime date)
        {
            this.solarDate = date;
            this.Update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update()
        {
            // The lazy getters rebuild a string only when it is null or empty, so clearing them
            // here makes them follow the new date.
            this.isLeapMonth = false;
            this.ganzhiYear = null;
            this.zodiacAnimal = null;
            this.chineseYear = null;
            this.chineseMonth = null;
            this.chineseDay = null;
            this.weekdayName = null;
            this.constellation = null;
            this.constellationRange = null;
            this.lunarYear = calendar.GetYear(this.solarDate);
            this.lunarMonth = calendar.GetMonth(this.solarDate);
            // GetMonth numbers months 1 to 13 in a leap year, and the leap month number L is the
            // slot right after month L-1, holding its leap copy. So slot L maps to month L-1
            // flagged leap, and every later slot shifts down by one. With L = 5, slot 5 becomes
            // leap month 4 and slot 7 becomes month 6. After this, lunarMonth is 1 to 12.
            int leapMonth = calendar.GetLeapMonth(this.lunarYear);
            if (leapMonth == this.lunarMonth)
            {
                this.isLeapMonth = true;
                this.lunarMonth--;
            }
            else if (leapMonth > 0 && leapMonth < this.lunarMonth)
            {
                this.lunarMonth--;
            }
            this.lunarDay = calendar.GetDayOfMonth(this.solarDate);
            // Unlike the other strings, the constellation is filled here, so its getters never
            // compute anything.
            GetConstellation(this.solarDate, out this.constellation, out this.constellationRange);
        }

        public DateTime SolarDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.solarDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Skipping equal values keeps the cached strings. DateTime.Equals compares ticks
                // only, so a value that differs only in Kind is also skipped.
                if (this.solarDate.Equals(value))
                {
                    return;
                }
                this.solarDate = value;
                this.Update();
            }
        }

        public string WeekdayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrEmpty(this.weekdayName))
                {
                    // DayOfWeek counts Sunday as 0, so weekdayNames must start with Sunday.
                    int dayOfWeek = (int)this.solarDate.DayOfWeek;
                    this.weekdayName = weekdayNames[dayOfWeek];
                }
                return this.weekdayName;
            }
        }

        public string Constellation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.constellation;
            }
        }

        public string ConstellationRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.constellationRange;
            }
        }

        public int LunarYear
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.lunarYear;
            }
        }

        public int LunarMonth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.lunarMonth;
            }
        }

        public bool IsLeapMonth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isLeapMonth;
            }
        }

        public int LunarDay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.lunarDay;
            }
        }

        public string GanzhiYear
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrEmpty(this.ganzhiYear))
                {
                    // GetSexagenaryYear returns 1 to 60. (n - 1) % 10 picks one of 10 characters
                    // and (n - 1) % 12 one of 12, so those strings must hold at least 10 and 12
                    // characters. n = 1 picks 0 and 0, and n = 60 picks 9 and 11.
                    int sexagenaryYear = calendar.GetSexagenaryYear(this.SolarDate);
                    this.ganzhiYear = Resources2.StringTable.haXKbMWYet(6400).Substring((sexagenaryYear - 1) % 10, 1) + Resources2.StringTable.haXKbMWYet(6424).Substring((sexagenaryYear - 1) % 12, 1);
                }
                return this.ganzhiYear;
            }
        }

        public string ZodiacAnimal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrEmpty(this.zodiacAnimal))
                {
                    int sexagenaryYear = calendar.GetSexagenaryYear(this.SolarDate);
                    // This uses the same 1 to 60 cycle reduced to 12, so the string must hold at
                    // least 12 characters.
                    this.zodiacAnimal = Resources2.StringTable.haXKbMWYet(6452).Substring((sexagenaryYear - 1) % 12, 1);
                }
                return this.zodiacAnimal;
            }
        }

        public string ChineseYear
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrEmpty(this.chineseYear))
                {
                    StringBuilder builder = new StringBuilder();
                    int year = this.LunarYear;
                    // Digits come out least significant first and are inserted at the front, so
                    // 2024 yields 2, 0, 2, 4 in order. The string is indexed by digit and needs 10
                    // characters. The do/while gives one character even for 0.
                    do
                    {
                        int digit = year % 10;
                        builder.Insert(0, Resources2.StringTable.haXKbMWYet(6480)[digit]);
                        year /= 10;
                    } while (year > 0);
                    this.chineseYear = builder.ToString();
                }
                return this.chineseYear;
            }
        }

        public string ChineseMonth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrEmpty(this.chineseMonth))
                {
                    // LunarMonth is already 1 to 12 after Update, so it indexes the 12 names
                    // directly. Leap months only gain a prefix.
                    this.chineseMonth = (this.IsLeapMonth ? Resources2.StringTable.haXKbMWYet(6504) : "") + monthNames[this.LunarMonth - 1];
                }
                return this.chineseMonth;
            }
        }

        public string ChineseDay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrEmpty(this.chineseDay))
                {
                    // Lunar days run 1 to 30, matching the 30 entries of dayNames.
                    this.chineseDay = dayNames[this.LunarDay - 1];
                }
                return this.chineseDay;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetConstellation(DateTime date, out string name, out string range)
        {
            // The ranges below read the value as month × 100 + day, so 21 March is 321 and 5
            // January is 105.
            int monthDay = Convert.ToInt32(date.ToString(Resources2.StringTable.haXKbMWYet(6510)));
            int index;
            if (monthDay >= 321 && monthDay <= 419)
            {
                index = 0;
            }
            else if (monthDay >= 420 && monthDay <= 520)
            {
                index = 1;
            }
            else if (monthDay >= 521 && monthDay <= 621)
            {
                index = 2;
            }
            else if (monthDay >= 622 && monthDay <= 722)
            {
                index = 3;
            }
            else if (monthDay >= 723 && monthDay <= 822)
            {
                index = 4;
            }
            else if (monthDay >= 823 && monthDay <= 922)
            {
                index = 5;
            }
            else if (monthDay >= 923 && monthDay <= 1023)
            {
                index = 6;
            }
            else if (monthDay >= 1024 && monthDay <= 1121)
            {
                index = 7;
            }
            else if (monthDay >= 1122 && monthDay <= 1221)
            {
                index = 8;
            }
            else if (monthDay >= 1222 || monthDay <= 119)
            {
                index = 9;
            }
            else if (monthDay >= 120 && monthDay <= 218)
            {
                index = 10;
            }
            else if (monthDay >= 219 && monthDay <= 320)
            {
                index = 11;
            }
            else
            {
                name = Resources2.StringTable.haXKbMWYet(6522);
                range = Resources2.StringTable.haXKbMWYet(6534);
                return;
            }
            // constellationNames and constellationRanges must stay in the index order of these
            // ranges, starting from 21 March.
            name = constellationNames[index];
            range = constellationRanges[index];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DateTime GetLunarNewYear(int year)
        {
            // Jan 1 is taken to lie in the lunar year before the one that starts in this Gregorian
            // year. The days left in that lunar year, counting Jan 1 itself, lead to the next new
            // year.
            DateTime firstDay = new DateTime(year, 1, 1);
            int firstDayLunarYear = calendar.GetYear(firstDay);
            int firstDayLunarMonth = calendar.GetMonth(firstDay);
            int days = 0;
            // Leap years have 13 month slots, and GetDaysInMonth takes the slot number. So the
            // loop walks from the last slot down to Jan 1's slot.
            int month = calendar.IsLeapYear(firstDayLunarYear) ? 13 : 12;
            while (month >= firstDayLunarMonth)
            {
                days += calendar.GetDaysInMonth(firstDayLunarYear, month--);
            }
            // If Jan 1 is day 20 of a 30-day slot, followed by one 29-day slot, days = 59 - 20 + 1
            // = 40, giving 10 February.
            days = days - calendar.GetDayOfMonth(firstDay) + 1;
            return firstDay.AddDays(days);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime LunarToSolar(int year, int month, int day, bool isLeap)
        {
            // GetLunarNewYear reads Jan 1 of this year, and for 1901 that date lies before the
            // earliest date ChineseLunisolarCalendar supports.
            if (year < 1902 || year > 2100)
            {
                throw new Exception(Resources2.StringTable.haXKbMWYet(6548));
            }
            if (month < 1 || month > 12)
            {
                throw new Exception(Resources2.StringTable.haXKbMWYet(6588));
            }
            int days = 0;
            int monthIndex = 0;
            int leapMonth = calendar.GetLeapMonth(year);
            // monthIndex is the number of calendar slots (1 to 13) before the target month. A leap
            // slot at or before month, or the leap copy of this very month, adds one slot. With
            // leap slot 5, leap month 4 counts 4 slots and month 6 counts 6.
            if ((leapMonth == month + 1 && isLeap) || (leapMonth > 0 && leapMonth <= month))
            {
                monthIndex = month;
            }
            else
            {
                monthIndex = month - 1;
            }
            // The day limit is that of the target's own slot, monthIndex + 1.
            if (day < 1 || day > calendar.GetDaysInMonth(year, monthIndex + 1))
            {
                throw new Exception(Resources2.StringTable.haXKbMWYet(6624));
            }
            while (monthIndex > 0)
            {
                days += calendar.GetDaysInMonth(year, monthIndex--);
            }
            // days covers the whole months before the target, and day - 1 adds the days before it
            // within its month. With slots of 30 and 29 days before the target and day 5, the
            // result is 59 + 4 = 63 days after the new year.
            return GetLunarNewYear(year).AddDays(days + day - 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime LunarDateToSolar(DateTime date, bool isLeap)
        {
            // The fields of date carry lunar year, month and day; it is not a solar date.
            return LunarToSolar(date.Year, date.Month, date.Day, isLeap);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LunarDate CreateFromLunar(int year, int month, int day, bool isLeap)
        {
            DateTime date = LunarToSolar(year, month, day, isLeap);
            return new LunarDate(date);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LunarDate CreateFromLunarDate(DateTime date, bool isLeap)
        {
            return CreateFromLunar(date.Year, date.Month, date.Day, isLeap);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LunarDate ParseLunarString(string text, bool isLeap)
        {
            Regex regex = new Regex(Resources2.StringTable.haXKbMWYet(6644));
            Match match = regex.Match(text);
            if (!match.Success)
            {
                throw new Exception(Resources2.StringTable.haXKbMWYet(6670));
            }
            // text must have at least 8 characters: year at 0–3, month at 4–5 and day at 6–7. The
            // numbers go on to CreateFromLunar as they are, since a lunar day such as 2月30日 is no
            // Gregorian date.
            return CreateFromLunar(int.Parse(text.Substring(0, 4)), int.Parse(text.Substring(4, 2)), int.Parse(text.Substring(6, 2)), isLeap);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LunarDate()
        {
            calendar = new ChineseLunisolarCalendar();
            // Array order is part of the contract: weekdayNames by DayOfWeek, dayNames by lunar
            // day - 1, monthNames by lunar month - 1, and the constellation arrays by the index
            // from GetConstellation.
            weekdayNames = new string[] { Resources2.StringTable.haXKbMWYet(6720), Resources2.StringTable.haXKbMWYet(4834), Resources2.StringTable.haXKbMWYet(4844), Resources2.StringTable.haXKbMWYet(4854), Resources2.StringTable.haXKbMWYet(4864), Resources2.StringTable.haXKbMWYet(4874), Resources2.StringTable.haXKbMWYet(4884) };
            dayNames = new string[] { Resources2.StringTable.haXKbMWYet(6730), Resources2.StringTable.haXKbMWYet(6738), Resources2.StringTable.haXKbMWYet(6746), Resources2.StringTable.haXKbMWYet(6754), Resources2.StringTable.haXKbMWYet(6762), Resources2.StringTable.haXKbMWYet(6770), Resources2.StringTable.haXKbMWYet(6778), Resources2.StringTable.haXKbMWYet(6786), Resources2.StringTable.haXKbMWYet(6794), Resources2.StringTable.haXKbMWYet(6802), Resources2.StringTable.haXKbMWYet(6810), Resources2.StringTable.haXKbMWYet(6818), Resources2.StringTable.haXKbMWYet(6826), Resources2.StringTable.haXKbMWYet(6834), Resources2.StringTable.haXKbMWYet(6842), Resources2.StringTable.haXKbMWYet(6850), Resources2.StringTable.haXKbMWYet(6858), Resources2.StringTable.haXKbMWYet(6866), Resources2.StringTable.haXKbMWYet(6874), Resources2.StringTable.haXKbMWYet(6882), Resources2.StringTable.haXKbMWYet(6890), Resources2.StringTable.haXKbMWYet(6898), Resources2.StringTable.haXKbMWYet(6906), Resources2.StringTable.haXKbMWYet(6914), Resources2.StringTable.haXKbMWYet(6922), Resources2.StringTable.haXKbMWYet(6930), Resources2.StringTable.haXKbMWYet(6938), Resources2.StringTable.haXKbMWYet(6946), Resources2.StringTable.haXKbMWYet(6954), Resources2.StringTable.haXKbMWYet(6962) };
            monthNames = new string[] { Resources2.StringTable.haXKbMWYet(6970), Resources2.StringTable.haXKbMWYet(6976), Resources2.StringTable.haXKbMWYet(6982), Resources2.StringTable.haXKbMWYet(6988), Resources2.StringTable.haXKbMWYet(6994), Resources2.StringTable.haXKbMWYet(7000), Resources2.StringTable.haXKbMWYet(7006), Resources2.StringTable.haXKbMWYet(7012), Resources2.StringTable.haXKbMWYet(7018), Resources2.StringTable.haXKbMWYet(7024), Resources2.StringTable.haXKbMWYet(6810), Resources2.StringTable.haXKbMWYet(6818) };
            constellationNames = new string[] { Resources2.StringTable.haXKbMWYet(7030), Resources2.StringTable.haXKbMWYet(7040), Resources2.StringTable.haXKbMWYet(7050), Resources2.StringTable.haXKbMWYet(7060), Resources2.StringTable.haXKbMWYet(7070), Resources2.StringTable.haXKbMWYet(7080), Resources2.StringTable.haXKbMWYet(7090), Resources2.StringTable.haXKbMWYet(7100), Resources2.StringTable.haXKbMWYet(7110), Resources2.StringTable.haXKbMWYet(7120), Resources2.StringTable.haXKbMWYet(7130), Resources2.StringTable.haXKbMWYet(7140) };
            constellationRanges = new string[] { Resources2.StringTable.haXKbMWYet(7150), Resources2.StringTable.haXKbMWYet(7158), Resources2.StringTable.haXKbMWYet(7168), Resources2.StringTable.haXKbMWYet(7176), Resources2.StringTable.haXKbMWYet(7184), Resources2.StringTable.haXKbMWYet(7194), Resources2.StringTable.haXKbMWYet(7158), Resources2.StringTable.haXKbMWYet(7208), Resources2.StringTable.haXKbMWYet(7218), Resources2.StringTable.haXKbMWYet(7228), Resources2.StringTable.haXKbMWYet(7240), Resources2.StringTable.haXKbMWYet(7250) };
        }
    }
}
