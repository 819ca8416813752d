// 全画面広告を出す場所(ホームに戻ったときに表示する広告の名前。表示後にnullに戻す)
public static class Interstitial
{
    /// <summary>
    /// Because the field is static, the name survives loading the home scene.
    /// </summary>
    public static string scene_ad_location_name;
}
