//
// enumの拡張メソッド
//
public static class EnumExtend
{
    // テーマごとの効果音のキー
    public static string GetPuzzleThemeSE(this PuzzleTheme theme)
    {
        // The key is SE_THEME_ followed by the upper-cased theme string from MasterLoader.
        return "SE_THEME_" + MasterLoader.PuzzleThemeToString(theme).ToUpper();
    }
}
