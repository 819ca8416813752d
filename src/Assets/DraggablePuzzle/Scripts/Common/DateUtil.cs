/*
 * Date helpers: the current local time shifted by a settable offset, a fixed nine-hour UTC-to-JST
 * shift, and an hours:minutes:seconds formatter.
 */
using System;

//
// 日時のユーティリティ
//
public static class DateUtil
{
    // 現在日時からのずれ(ボスのカウントダウンやお知らせの公開日時を確かめるときに時計を進める)
    public static TimeSpan clockOffset = TimeSpan.Zero;

    // 現在日時(ローカル)
    public static DateTime GetCurrentDateTime()
    {
        return DateTime.Now + clockOffset;
    }

    // UTCの日時を日本時間にする
    public static DateTime TransUtcToJST(DateTime utc)
    {
        return utc.AddHours(9);
    }

    // 時間を HH:mm:ss で表す
    public static string FormatTimeSpan(TimeSpan span)
    {
        // Hours come from TotalHours, so 1 day 2 hours 3 minutes prints as 26:03:00.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }
}
