// Replacement for the LTLocalization script, an outside localization helper for Unity: reads the
// string table Resources/Localization (a header row "key,<SystemLanguage>,...", then one row a key)
// and gives a key's text in the current language, the English column for a language it lacks.
using System.Collections.Generic;
using UnityEngine;

public class LTLocalization
{
    private static SystemLanguage language = Application.systemLanguage;
    private static List<string> columns;
    private static Dictionary<string, string[]> texts;

    public static void ManualSetLanguage(SystemLanguage setLanguage)
    {
        language = setLanguage;
    }

    public static string GetText(string key)
    {
        if (texts == null)
        {
            TextAsset table = Resources.Load("Localization") as TextAsset;
            string[] lines = table.text.Replace("\r", "").Split('\n');
            columns = new List<string>(lines[0].Split(','));
            texts = new Dictionary<string, string[]>();
            foreach (string line in lines)
            {
                string[] cells = line.Split(',');
                texts[cells[0]] = cells;
            }
        }
        int column = columns.IndexOf(language.ToString());
        if (column < 1)
        {
            column = columns.IndexOf(SystemLanguage.English.ToString());
        }
        return texts[key][column];
    }
}
