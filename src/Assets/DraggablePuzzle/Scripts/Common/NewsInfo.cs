using System;
using System.Collections.Generic;

/// <summary>
/// News情報取得時のjsonの元になる値を格納するクラス
/// </summary>
public class NewsInfo {
    /// <summary>
    /// アプリ強制アップデート対象フラグ
    /// </summary>
    public bool app_force_update_flg;

    /// <summary>
    /// 最新のアプリバージョン（iOS）
    /// </summary>
    public string latest_app_ver_ios;

    /// <summary>
    /// 最新のアプリバージョン（Android）
    /// </summary>
    public string latest_app_ver_android;

    /// <summary>
    /// 利用規約更新確認ポップアップフラグ
    /// </summary>
    public bool kiyaku_force_update_flg;

    /// <summary>
    /// 利用規約の最終更新日
    /// </summary>
    public string kiyaku_update_date;

    /// <summary>
    /// Newsデータ
    /// </summary>
    public List<NewsData> list;

    /// <summary>
    /// 強制アップデート処理があるかを確認
    /// </summary>
    public bool IsAppForceUpdate() {
        // JsonUtility leaves this false when the key is absent from the JSON.
        return app_force_update_flg;
    }

    /// <summary>
    /// 利用規約の更新強制が必要であるかの確認
    /// </summary>
    public bool IsKiyakuForceUpdate() {
        return kiyaku_force_update_flg;
    }

    /// <summary>
    /// 利用規約の更新日を返却
    /// </summary>
    /// <returns></returns>
    public DateTime GetKiyakuUpdateDate() {
        // DateTime.Parse throws FormatException on an empty or malformed date, and
        // ArgumentNullException when the field is null.
        return DateTime.Parse(kiyaku_update_date);
    }
}
