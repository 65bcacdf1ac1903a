/*
 * Formats the current local date and time as digit strings, and turns an eight-digit
 * year-month-day string into a display form chosen by language code.
 */
using System;
using UnityEngine;

namespace Util
{
    public class DateUtil
    {
        /** 오늘 날짜를 YYYYMMDD 로 리턴 */
        public static string GetNowDateYYYYMMDD()
        {
            DateTime t_nowDt            =   System.DateTime.Now;
            // Reads DateTime.Now, so the result follows the device's local time zone.
            string t_stdDate            =   NumberUtil.ZeroField(t_nowDt.Year, 4) +
                                            NumberUtil.ZeroField(t_nowDt.Month, 2) +
                                            NumberUtil.ZeroField(t_nowDt.Day, 2);
            return t_stdDate;
        }
        /** 현재 시간을 HHMMSS 프로퍼티 값으로 리턴 */
        public static string GetNowTimeHHMMSS()
        {
            System.DateTime t_nowTmDt   =   System.DateTime.Now;

            string t_nowTmStr           =   NumberUtil.ZeroField(t_nowTmDt.Hour, 2) +
                                            NumberUtil.ZeroField(t_nowTmDt.Minute, 2) +
                                            NumberUtil.ZeroField(t_nowTmDt.Second, 2);

            return t_nowTmStr;
        }
        /** 현재 시간을 HHMMSSMS 프로퍼티 값으로 리턴 */
        public static string GetNowTimeHHMMSSMS()
        {
            System.DateTime t_nowTmDt   =   System.DateTime.Now;
            // Milliseconds are appended with plain ToString and no padding, so that part has one
            // to three digits: 5 ms adds "5" and 123 ms adds "123", and the total length varies.
            string t_nowTmStr           =   NumberUtil.ZeroField(t_nowTmDt.Hour, 2) +
                                            NumberUtil.ZeroField(t_nowTmDt.Minute, 2) +
                                            NumberUtil.ZeroField(t_nowTmDt.Second, 2) + t_nowTmDt.Millisecond.ToString();
            return t_nowTmStr;
        }

        public static string GetDisplayYYYYMMDD(string s_dateStr, int s_lngg)
        {
            string t_result = "";
            // Any code other than KOREAN, including ENGLISH, CHINESE and JAPANESE, gets the day /
            // month / year form.
            switch (s_lngg)
            {
                case LanguageCode.KOREAN:               // korean
                    // Expects the year in characters 0–3 and the month in 4–5; Substring(6) takes
                    // everything after that, so extra characters end up in the day part, and input
                    // shorter than six characters throws.
                    t_result = s_dateStr.Substring(0, 4) + "년 " + s_dateStr.Substring(4, 2) + "월 " + s_dateStr.Substring(6) + "일";
                    break;
                default:                                // eng
                    t_result = s_dateStr.Substring(6) + " / " + s_dateStr.Substring(4, 2) + " / " + s_dateStr.Substring(0, 4);
                    break;
            }
            return t_result;
        }
    }
}
