// A comma-separated table read from a Resources text file. Row 0 is the header that names the columns.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CSVSheet
{
    List<string[]> m_rows = new List<string[]>();
    Dictionary<string, int> m_columns = new Dictionary<string, int>();

    /// <summary>Rows including the header row 0; blank lines are not rows.</summary>
    public int NumberRow { get { return m_rows.Count; } }

    /// <summary>Reads the TextAsset at this Resources path; a missing one gives an empty sheet.</summary>
    public void LoadResource(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>(name);
        Parse(asset == null ? "" : asset.text);
    }

    void Parse(string text)
    {
        m_rows.Clear();
        m_columns.Clear();
        foreach (string line in text.Split('\n'))
        {
            if (line.Trim().Length > 0)
                m_rows.Add(line.TrimEnd('\r').Split(','));
        }
        if (m_rows.Count == 0)
            return;
        for (int c = 0; c < m_rows[0].Length; c++)
            m_columns[m_rows[0][c].Trim()] = c;
    }

    /// <summary>The trimmed cell, or "" for a missing row, column or cell.</summary>
    public string GetValue(int row, string column)
    {
        int c;
        if (row < 0 || row >= m_rows.Count || !m_columns.TryGetValue(column, out c) || c >= m_rows[row].Length)
            return "";
        return m_rows[row][c].Trim();
    }

    /// <summary>The cell as an int, or def when it is blank, missing or not a number.</summary>
    public int GetValueInt(int row, string column, int def)
    {
        int v;
        return int.TryParse(GetValue(row, column), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
    }
}
