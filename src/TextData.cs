/*
 * Holds localized strings as five dictionaries keyed by country codes 0 to 4, each row giving one
 * code key and one text per country in that order. GetText reads the country from
 * DataManager.instance.m_eCountryCode and returns the key itself when no text exists.
 */
using System.Collections.Generic;

public class TextData : HDDataFile
{
    private Dictionary<HDDefine.HDCountryCode, Dictionary<string, string>> mData;

    public TextData() : base("Text")
    {
        mData = new Dictionary<HDDefine.HDCountryCode, Dictionary<string, string>>();
    }

    public Dictionary<string, string> GetData(int idx)
    {
        return mData[(HDDefine.HDCountryCode)idx];
    }

    public string GetText(string codeKey)
    {
        if (mData[DataManager.instance.m_eCountryCode].ContainsKey(codeKey))
            return mData[DataManager.instance.m_eCountryCode][codeKey];
        else
            return codeKey;
    }

    protected override void readRow()
    {
        // The five dictionaries are created on the first row; the KR key is the check for whether
        // that has already happened.
        if(!mData.ContainsKey(HDDefine.HDCountryCode.KR))
        {
            for(int i = 0; i < 5; i++)
            {
                Dictionary<string, string> textList = new Dictionary<string, string>();
                mData.Add((HDDefine.HDCountryCode)i, textList);
            }
        }
        getInt();
        string codeKey = getString();
        for(int i = 0; i < 5; i++)
        {
            // A repeated code key throws on Add.
            mData[(HDDefine.HDCountryCode)i].Add(codeKey, getString());
        }
    }
}
