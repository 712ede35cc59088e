using System.Collections.Generic;
using System.IO;

/// <summary>
/// A table kept as comma-separated text: it takes the rows that CSVLoader reads.
/// </summary>
public abstract class CSVTable
{
    public abstract void OnRead(List<string[]> rows);
}

/// <summary>
/// Reads a comma-separated text table, one row a line (blank lines and lines starting with # are
/// skipped, cells are trimmed), into the one table of type T.
/// </summary>
public class CSVLoader<T> where T : CSVTable, new()
{
    static CSVLoader<T> _instance = null;

    public static CSVLoader<T> instance
    {
        get
        {
            if (_instance == null)
                _instance = new CSVLoader<T>();
            return _instance;
        }
    }

    public T table = new T();

    public void OnLoad(string path)
    {
        OnRead(File.ReadAllText(path));
    }

    public void OnRead(string text)
    {
        List<string[]> rows = new List<string[]>();
        foreach (string line in text.Split('\n'))
        {
            string row = line.Trim();
            if (row.Length == 0 || row.StartsWith("#"))
                continue;
            string[] cells = row.Split(',');
            for (int i = 0; i < cells.Length; i++)
                cells[i] = cells[i].Trim();
            rows.Add(cells);
        }
        table.OnRead(rows);
    }
}
