using System;

/// <summary>
/// News情報を格納する
/// </summary>
[Serializable]
public class NewsData {
    /// <summary>
    /// NewsのID
    /// </summary>
    public string id;
    /// <summary>
    /// Newsに表示するタイトル
    /// </summary>
    public string title;
    /// <summary>
    /// Newsの本文
    /// </summary>
    public string message;
    /// <summary>
    /// 重要なお知らせかどうかを返す
    /// </summary>
    public bool IsImportant()
    {
        // Only the exact string "1" counts as true.
        if (is_important.Equals("1"))
        {
            return true;
        }
        return false;
    }
    public string is_important;
    /// <summary>
    /// 再表示フラグ
    /// </summary>
    public bool IsRedisplay()
    {
        if (is_redisplay.Equals("1"))
        {
            return true;
        }
        return false;
    }
    public string is_redisplay;
    /// <summary>
    /// 公開日時
    /// </summary>
    public string open_date;

    public DateTime GetOpenDate() {
        // DateTime.Parse uses the current culture and throws FormatException on an unreadable
        // date. That exception escapes GetSortedNewsList.
        return DateTime.Parse(open_date);
    }
}
