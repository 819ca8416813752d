/*
 * Holds shared constants: a map from two-letter country codes to English names, the subset of
 * codes treated as GDPR regions, and two opaque color palettes with one entry per PuzzleTheme
 * name. All 31 codes in GDPR_COUNTRY_LIST are also keys of COUNTRY_LIST_EN, so an English name
 * exists for each of them. The fields are static readonly, so the references cannot be reassigned,
 * but the dictionary and array contents can still be changed at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

//
// Draggable Puzzleで使う定数
//
public static class PuzzleConst
{
    // 国コード(ISO 3166-1)と英語の国名
    public static readonly Dictionary<string, string> COUNTRY_LIST_EN = new Dictionary<string, string> {
        { "AR", "Argentina" }, { "AU", "Australia" }, { "AT", "Austria" }, { "BE", "Belgium" },
        { "BR", "Brazil" }, { "BG", "Bulgaria" }, { "CA", "Canada" }, { "CL", "Chile" },
        { "CN", "China" }, { "HR", "Croatia" }, { "CY", "Cyprus" }, { "CZ", "Czech Republic" },
        { "DK", "Denmark" }, { "EG", "Egypt" }, { "EE", "Estonia" }, { "FI", "Finland" },
        { "FR", "France" }, { "DE", "Germany" }, { "GR", "Greece" }, { "HK", "Hong Kong" },
        { "HU", "Hungary" }, { "IS", "Iceland" }, { "IN", "India" }, { "ID", "Indonesia" },
        { "IE", "Ireland" }, { "IL", "Israel" }, { "IT", "Italy" }, { "JP", "Japan" },
        { "KR", "Korea, Republic of" }, { "LV", "Latvia" }, { "LI", "Liechtenstein" }, { "LT", "Lithuania" },
        { "LU", "Luxembourg" }, { "MY", "Malaysia" }, { "MT", "Malta" }, { "MX", "Mexico" },
        { "NL", "Netherlands" }, { "NZ", "New Zealand" }, { "NO", "Norway" }, { "PH", "Philippines" },
        { "PL", "Poland" }, { "PT", "Portugal" }, { "RO", "Romania" }, { "RU", "Russian Federation" },
        { "SA", "Saudi Arabia" }, { "SG", "Singapore" }, { "SK", "Slovakia" }, { "SI", "Slovenia" },
        { "ZA", "South Africa" }, { "ES", "Spain" }, { "SE", "Sweden" }, { "CH", "Switzerland" },
        { "TW", "Taiwan" }, { "TH", "Thailand" }, { "TR", "Turkey" }, { "AE", "United Arab Emirates" },
        { "GB", "United Kingdom" }, { "US", "United States" }, { "VN", "Viet Nam" },
    };

    // GDPRの対象地域(EU・EEA)の国コード
    public static readonly string[] GDPR_COUNTRY_LIST = new string[] {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT",
        "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "GB",
        "IS", "LI", "NO",
    };

    // テーマの色
    public static readonly Color COLOR_ACTION = new Color(0.91f, 0.30f, 0.24f);
    /// <summary>
    /// Channels are floats from 0 to 1, and the three-argument Color constructor sets alpha to 1,
    /// so every color here is fully opaque.
    /// </summary>
    public static readonly Color COLOR_SHOOTING = new Color(0.20f, 0.46f, 0.86f);
    public static readonly Color COLOR_THOUGHT = new Color(0.95f, 0.77f, 0.06f);
    public static readonly Color COLOR_SPORTS = new Color(0.18f, 0.70f, 0.34f);
    public static readonly Color COLOR_ADVENTURE = new Color(0.90f, 0.49f, 0.13f);
    public static readonly Color COLOR_GRADIUS = new Color(0.10f, 0.67f, 0.75f);
    public static readonly Color COLOR_PARODIUS = new Color(0.93f, 0.40f, 0.65f);
    public static readonly Color COLOR_BOMBER = new Color(0.56f, 0.27f, 0.68f);
    public static readonly Color COLOR_TOKIMEMO = new Color(0.98f, 0.60f, 0.71f);
    /// <summary>
    /// The ten COLOR_ constants follow the same order as the PuzzleTheme members, starting with
    /// Action.
    /// </summary>
    public static readonly Color COLOR_DORACURA = new Color(0.55f, 0.09f, 0.16f);

    // テーマの色(明るい方)
    public static readonly Color COLOR2_ACTION = new Color(0.98f, 0.75f, 0.72f);
    /// <summary>
    /// Each channel of every COLOR2_ value is higher than in the COLOR_ value of the same name; for
    /// example, Shooting goes from (0.20, 0.46, 0.86) to (0.71, 0.81, 0.97).
    /// </summary>
    public static readonly Color COLOR2_SHOOTING = new Color(0.71f, 0.81f, 0.97f);
    public static readonly Color COLOR2_THOUGHT = new Color(0.99f, 0.92f, 0.62f);
    public static readonly Color COLOR2_SPORTS = new Color(0.69f, 0.91f, 0.75f);
    public static readonly Color COLOR2_ADVENTURE = new Color(0.98f, 0.82f, 0.64f);
    public static readonly Color COLOR2_GRADIUS = new Color(0.65f, 0.90f, 0.93f);
    public static readonly Color COLOR2_PARODIUS = new Color(0.98f, 0.78f, 0.88f);
    public static readonly Color COLOR2_BOMBER = new Color(0.84f, 0.72f, 0.90f);
    public static readonly Color COLOR2_TOKIMEMO = new Color(1.00f, 0.86f, 0.90f);
    /// <summary>
    /// Picking a palette entry by theme has to go through the field names, because nothing in this
    /// class maps a PuzzleTheme value to a color.
    /// </summary>
    public static readonly Color COLOR2_DORACURA = new Color(0.85f, 0.62f, 0.66f);
}
