using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Keeps the game's progress (coins, best score, unlocked marbles, extra lives, the PRO flag, the cloud player) in a
/// file of its own under persistentDataPath, apart from the settings in PlayerPrefs. The first read loads the file,
/// a value set reads back at once, and SaveFile writes it, a line a value (backslashes and line breaks escaped).
/// </summary>
public static class PlayerPrefsMC
{
    private static Dictionary<string, string> values;
    private static string loadedPath;

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "PlayerPrefsMC.txt"); }
    }

    private static Dictionary<string, string> Values
    {
        get
        {
            // Loaded again when the data folder changes, so each folder keeps its own progress.
            if (values == null || loadedPath != FilePath)
            {
                loadedPath = FilePath;
                values = new Dictionary<string, string>();
                if (File.Exists(loadedPath))
                {
                    foreach (string line in File.ReadAllLines(loadedPath))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0)
                            values[line.Substring(0, split)] = Regex.Replace(line.Substring(split + 1), @"\\(.)",
                                m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);
                    }
                }
            }
            return values;
        }
    }

    public static string GetString(string key)
    {
        return GetString(key, string.Empty);
    }

    public static string GetString(string key, string defaultValue)
    {
        string value;
        return Values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Values[key] = value;
    }

    public static int GetInt(string key)
    {
        int value;
        return int.TryParse(GetString(key), out value) ? value : 0;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static bool GetBool(string key)
    {
        return GetInt(key) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public static void DeleteKey(string key)
    {
        Values.Remove(key);
    }

    public static void SaveFile()
    {
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in Values)
            lines.Add(pair.Key + "=" + pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"));

        File.WriteAllLines(FilePath, lines);
    }
}
