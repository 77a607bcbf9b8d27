using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a CSV text: the first line gives the keys, each later non-empty line one row.
/// </summary>
public class CSVParsing
{
    public static List<Dictionary<string, object>> Read(TextAsset _file)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        string[] lines = _file.text.Replace("\r", string.Empty).Split('\n');
        string[] header = lines[0].Split(',');

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == string.Empty)
                continue;

            string[] values = lines[i].Split(',');
            Dictionary<string, object> entry = new Dictionary<string, object>();
            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                entry[header[j].Trim()] = values[j].Trim();
            }
            list.Add(entry);
        }
        return list;
    }
}
