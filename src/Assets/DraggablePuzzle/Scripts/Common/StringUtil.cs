/*
 * Text helpers: Kinsoku wraps each newline-separated line at about charsPerLine characters and
 * asks BreakPoint where to cut; GetPuzzleIdPrefix strips the last underscore-separated part of an
 * ID.
 */
using System.Text;

//
// 文字列のユーティリティ
//
public static class StringUtil
{
    // 行頭に置かない文字(句読点・閉じ括弧・小書きの仮名・長音など)
    private const string NOT_AT_LINE_START = "、。，．,.・：；:;？！?!）」』】〕〉》〙〗｝］)]}”’ーゝゞヽヾぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ々…‥";
    // 行末に置かない文字(開き括弧)
    private const string NOT_AT_LINE_END = "（「『【〔〈《〘〖｛［([{“‘";

    // 禁則処理をしながら、1行がcharsPerLine文字程度になるように改行を入れる。
    // 行頭に置けない文字は前の行にぶら下げ、行末に置けない文字は次の行に送る。
    // 英単語は途中で分割しない。
    public static string Kinsoku(string text, int charsPerLine)
    {
        // Null text, empty text or a width of zero or less is returned unchanged.
        if (string.IsNullOrEmpty(text) || charsPerLine <= 0)
        {
            return text;
        }
        StringBuilder sb = new StringBuilder();
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            if (i > 0)
            {
                sb.Append('\n');
            }
            string rest = lines[i];
            while (rest.Length > charsPerLine)
            {
                int cut = BreakPoint(rest, charsPerLine);
                // BreakPoint reached the end, meaning only characters that cannot start a line
                // follow, so the rest stays on this line even when it is longer than charsPerLine.
                if (cut >= rest.Length)
                {
                    break;
                }
                sb.Append(rest.Substring(0, cut).TrimEnd(' ')).Append('\n');
                rest = rest.Substring(cut).TrimStart(' ');
            }
            sb.Append(rest);
        }
        return sb.ToString();
    }

    // (中)ボスのピースに共通する、パズルIDの最後の"_"区切りを除いた部分を返す(末尾の"_"は残す)。
    // 例: "bos_1_03" → "bos_1_"。StartsWithで照合しても"bos_10_…"には一致しない。
    public static string GetPuzzleIdPrefix(string puzzleId)
    {
        // With no underscore, LastIndexOf gives -1 and the result is the empty string.
        return puzzleId.Substring(0, puzzleId.LastIndexOf('_') + 1);
    }

    private static int BreakPoint(string line, int charsPerLine)
    {
        // Example with charsPerLine 7 and "abcdefg、hij": index 7 holds '、', so cut moves to 8 and
        // the line breaks after the comma.
        int cut = charsPerLine;
        while (cut < line.Length && NOT_AT_LINE_START.IndexOf(line[cut]) >= 0)
        {
            cut++;
        }
        if (cut >= line.Length)
        {
            return cut;
        }
        // Stopping at 1 keeps at least one character on each line, so Kinsoku always shortens rest
        // and the loop ends.
        while (cut > 1 && NOT_AT_LINE_END.IndexOf(line[cut - 1]) >= 0)
        {
            cut--;
        }
        if (IsWordChar(line[cut - 1]) && IsWordChar(line[cut]))
        {
            // If the only space is at index 0, or there is no space, cut stays inside the word and
            // the word is split.
            int space = line.LastIndexOf(' ', cut - 1);
            if (space > 0)
            {
                cut = space + 1;
            }
        }
        return cut;
    }

    private static bool IsWordChar(char c)
    {
        return c < 128 && (char.IsLetterOrDigit(c) || c == '\'' || c == '-');
    }
}
