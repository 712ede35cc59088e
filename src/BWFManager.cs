/*
 * Keeps two case-insensitive patterns set by setWord, then checks text against them or masks it,
 * and stays alive across scene loads. Until setWord is called both patterns are null: IsUseWord
 * returns true and convertWord returns its input unchanged.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class BWFManager : MonoSingleton<BWFManager>
{
    Regex swearingRegex;
    Regex badWordRegex;
    public void setWord(string swearing, string badWord)
    {
        swearingRegex = new Regex(swearing, RegexOptions.IgnoreCase);
        badWordRegex = new Regex(badWord, RegexOptions.IgnoreCase);
    }

    public bool IsUseWord(string word)
    {
        if (badWordRegex != null && badWordRegex.IsMatch(word))
        {
            return false;
        }

        if (swearingRegex != null && swearingRegex.IsMatch(word))
        {
            return false;
        }

        return true;
    }

    public string convertWord(string word)
    {
        if (swearingRegex != null)
        {
            // Each match becomes a single "*", whatever its length, so "abc" matched as one match
            // becomes "*".
            return swearingRegex.Replace(word, "*");
        }

        return word;
    }

    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
