/*
 * Supplies localized strings and keeps the glyphs of displayed text available in the dynamic font.
 * TextInitialize loads TextData once, picks a country code from the system language if none is
 * set, and saves that code. GetText initializes on first use. SetFont assigns the Japanese font or
 * the default font by country code. AddTextData records each distinct text and size pair, and
 * OnTextureRebuilt, subscribed in Awake, requests those characters again whenever a font texture
 * is rebuilt. Awake must run before AddTextData or TextInitialize, because DynamicTextList is
 * created there.
 */
using System.Collections.Generic;
using UnityEngine;
using HDDefine;
using HDStruct;
using System;

namespace HDTextLanguage
{
    public class TextManager : MonoBehaviour
    {
        private TextData mTextData = null;
        public List<DynamicFontData> DynamicTextList;

        private static TextManager _instance;
        public static TextManager instance
        {
            get
            {
                // Reuses a TextManager already in the scene, or else creates one on a persistent
                // GameObject; AddComponent runs Awake, which loads the fonts and the list.
                if (null == _instance)
                {
                    _instance = FindObjectOfType(typeof(TextManager)) as TextManager;
                    if (null == _instance)
                    {
                        GameObject TextManager_Object = new GameObject("TextManager");
                        DontDestroyOnLoad(TextManager_Object);
                        _instance = TextManager_Object.AddComponent<TextManager>();
                    }
                }

                return _instance;
            }
        }

        private Font newFont;
        private Font JPFont;

        private void Awake()
        {
            newFont = (Font)Resources.Load("Font/NanumGothicExtraBold", typeof(Font));
            JPFont = (Font)Resources.Load("Font/NotoSansCJK", typeof(Font));
            // The handler is added to the static Font event here and removed in OnDestroy, so a
            // destroyed manager is no longer called on rebuilds.
            Font.textureRebuilt += OnTextureRebuilt;

            DynamicTextList = new List<DynamicFontData>();
        }

        private void OnDestroy()
        {
            Font.textureRebuilt -= OnTextureRebuilt;
        }

        public void TextInitialize()
        {
            // Text tables are loaded only on the first call; later calls only clear the tracked
            // texts and save the code again.
            if (mTextData == null)
            {
                mTextData = new TextData();
                mTextData.LoadAll();
            }
            DynamicTextList.Clear();

            // A country code chosen earlier is kept; for example, a French system language with no
            // code set falls to US.
            if (DataManager.instance.m_eCountryCode == HDCountryCode.None)
            {
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Korean:
                        DataManager.instance.m_eCountryCode = HDCountryCode.KR;
                        break;
                    case SystemLanguage.Japanese:
                        DataManager.instance.m_eCountryCode = HDCountryCode.JP;
                        break;
                    case SystemLanguage.ChineseTraditional:
                        DataManager.instance.m_eCountryCode = HDCountryCode.TW;
                        break;
                    case SystemLanguage.ChineseSimplified:
                        DataManager.instance.m_eCountryCode = HDCountryCode.CN;
                        break;
                    default:
                        DataManager.instance.m_eCountryCode = HDCountryCode.US;
                        break;
                }
            }

            // The enum is stored as an int under "LanguageSave" on every call, even if it did not
            // change.
            PlayerPrefs.SetInt("LanguageSave", (int)DataManager.instance.m_eCountryCode);
            PlayerPrefs.Save();
        }

        public string GetText(string codeKey)
        {
            if (mTextData == null)
            {
                instance.TextInitialize();
            }
            return mTextData.GetText(codeKey);
        }

        public void SetFont(UILabel label)
        {
            if (label == null)
                return;

            // Only JP uses the CJK font; KR, TW, CN, US and any other code get the default font.
            switch (DataManager.instance.m_eCountryCode)
            {
                case HDCountryCode.JP:
                    label.trueTypeFont = JPFont;
                    break;
                default:
                    label.trueTypeFont = newFont;
                    break;
            }
        }

        public void AddTextData(UILabel label)
        {
            // Entries match on text and final font size only, so the same text and size with
            // another style keeps the first style recorded.
            for (int j = 0; j < DynamicTextList.Count; j++)
            {
                if (DynamicTextList[j].text.Equals(label.text) &&
                        DynamicTextList[j].size == label.finalFontSize)
                {
                    return;
                }
            }

            DynamicFontData item = new DynamicFontData();
            item.text = label.text;
            item.size = label.finalFontSize;
            item.style = label.fontStyle;
            DynamicTextList.Add(item);
        }

        void OnTextureRebuilt(Font rebuiltFont)
        {
            // Characters are requested again from the font the current country code selects, the
            // same choice as SetFont, so recorded label text returns to the rebuilt atlas.
            switch (DataManager.instance.m_eCountryCode)
            {
                case HDCountryCode.JP:
                    for (int j = 0; j < DynamicTextList.Count; j++)
                    {
                        JPFont.RequestCharactersInTexture(DynamicTextList[j].text, DynamicTextList[j].size, DynamicTextList[j].style);
                    }
                    break;
                default:
                    for (int j = 0; j < DynamicTextList.Count; j++)
                    {
                        newFont.RequestCharactersInTexture(DynamicTextList[j].text, DynamicTextList[j].size, DynamicTextList[j].style);
                    }
                    break;
            }
        }

    }

}
