using System.Collections.Generic;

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
}
