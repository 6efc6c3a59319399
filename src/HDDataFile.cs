using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Base of the data sheet readers. A sheet is Resources/Data/&lt;sheet&gt;.txt: tab-separated, one
/// header row, then one data row per line. LoadAll calls readRow once per data row; inside readRow
/// getInt/getString/getFloat/getBoolean read the row's next column in turn. A missing or empty
/// column reads as 0, "", 0.0f or false.
/// </summary>
public abstract class HDDataFile
{
    private string mSheetName;
    private string[] mColumns;
    private int mColumnIndex;

    public HDDataFile(string sheet)
    {
        mSheetName = sheet;
        mColumns = new string[0];
    }

    public void LoadAll()
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/" + mSheetName);
        if (asset == null)
        {
            Debug.LogError("HDDataFile: sheet not found: Data/" + mSheetName);
            return;
        }

        string[] lines = asset.text.Split('\n');
        // The first line is the header.
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Trim().Length == 0)
                continue;
            mColumns = line.Split('\t');
            mColumnIndex = 0;
            readRow();
        }
    }

    protected abstract void readRow();

    private string nextColumn()
    {
        if (mColumnIndex >= mColumns.Length)
        {
            mColumnIndex++;
            return string.Empty;
        }
        return mColumns[mColumnIndex++].Trim();
    }

    protected int getInt()
    {
        string value = nextColumn();
        int result;
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            return result;
        float f;
        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            return (int)f;
        return 0;
    }

    protected float getFloat()
    {
        string value = nextColumn();
        float result;
        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return result;
        return 0.0f;
    }

    /// <summary>
    /// Reads "1", "true" (any case) or "y" as true; anything else as false.
    /// </summary>
    protected bool getBoolean()
    {
        string value = nextColumn();
        if (value == "1")
            return true;
        return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase)
            || string.Equals(value, "y", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The text of the next column; a written "\n" becomes a line break.
    /// </summary>
    protected string getString()
    {
        return nextColumn().Replace("\\n", "\n");
    }
}
