using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// The word filter (Assets/Table/str_filter.txt): rows "swearing,word" are words that chat shows
/// as "*" and names may not hold; rows "badword,word" are words that names may not hold. Once
/// read, the words go to BWFManager.
/// </summary>
public class StrFilterTable : CSVTable
{
    public List<string> swearing = new List<string>();
    public List<string> badWord = new List<string>();

    public override void OnRead(List<string[]> rows)
    {
        swearing.Clear();
        badWord.Clear();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].Length < 2 || rows[i][1].Length == 0)
                continue;
            if (rows[i][0] == "swearing")
                swearing.Add(rows[i][1]);
            else if (rows[i][0] == "badword")
                badWord.Add(rows[i][1]);
        }
        BWFManager.instance.setWord(Pattern(swearing), Pattern(badWord));
    }

    /// <summary>
    /// Any of the words, literally; with no words, a pattern that matches nothing.
    /// </summary>
    static string Pattern(List<string> words)
    {
        if (words.Count == 0)
            return "(?!)";
        List<string> escaped = new List<string>();
        for (int i = 0; i < words.Count; i++)
            escaped.Add(Regex.Escape(words[i]));
        return string.Join("|", escaped.ToArray());
    }
}
