/*
 * Static lookup of fixed strings by language and key. Init sets the language used by every later
 * Get, and the default is JAPANESE. Both languages define TEST_STR1, so each current pair
 * resolves; a missing entry would make Get throw KeyNotFoundException.
 */
using System.Collections.Generic;

// プレイ画面のローカライズ文字列(MultiTextManagerとは別の、言語ごとの固定テキスト)
public static class textManager
{
    public enum LANGUAGE
    {
        JAPANESE,
        ENGLISH,
    }

    public enum KEY
    {
        TEST_STR1,
    }

    private static readonly Dictionary<LANGUAGE, Dictionary<KEY, string>> TEXTS = new Dictionary<LANGUAGE, Dictionary<KEY, string>> {
        { LANGUAGE.JAPANESE, new Dictionary<KEY, string> { { KEY.TEST_STR1, "テスト" } } },
        { LANGUAGE.ENGLISH, new Dictionary<KEY, string> { { KEY.TEST_STR1, "Test" } } },
    };

    private static LANGUAGE language = LANGUAGE.JAPANESE;

    public static void Init(LANGUAGE lang)
    {
        language = lang;
    }

    public static string Get(KEY key)
    {
        return TEXTS[language][key];
    }
}
