using UnityEngine;
using HDModel;

/// <summary>
/// ExecuteInEditMode runs Awake and Start in the editor as well, so a UILabel can be added to the
/// object while editing the scene.
/// </summary>
[ExecuteInEditMode]
public class HDLabel : MonoBehaviour
{
    /// <summary>
    /// Key looked up through TextManager.GetText; Start skips the lookup when it is empty or the
    /// literal string "null".
    /// </summary>
    public string TextKeyValue;

    private UILabel mLabel;
    /// <summary>
    /// Country code the font was last set for; Awake sets it to None, so the first comparison with
    /// DataManager's code usually triggers SetFont.
    /// </summary>
    private HDDefine.HDCountryCode mCountryCode;

    /// <summary>
    /// Set by SetText, AddText and ForceText so that a later Start does not overwrite their text
    /// with the plain keyed text, and so that SetColor stops recolouring an existing label.
    /// </summary>
    private bool setFlag;

	// Use this for initialization
	void Awake ()
    {
        // UILabel이 없다면 생성
        if (GetComponent<UILabel>() == null)
            mLabel = gameObject.AddComponent<UILabel>();
        // UILabel참조
        else
            mLabel = GetComponent<UILabel>();

        // 아직국가코드 사용 안함
        mCountryCode = HDDefine.HDCountryCode.None;
	}

	void Start ()
    {
        // Skipped when a SetText, AddText or ForceText call has already set the text before Start.
        if (mLabel != null && !setFlag)
        {
            // 국가가 바꼇으면 폰트 바꿈
            if (DataManager.instance.m_eCountryCode != mCountryCode)
            {
                // The font is reapplied only when the country code differs from the one recorded
                // at the last change.
                HDTextLanguage.TextManager.instance.SetFont(mLabel);
                mCountryCode = DataManager.instance.m_eCountryCode;
            }

            // 텍스트 설정
            if(!TextKeyValue.Equals("null")&&!string.IsNullOrEmpty(TextKeyValue))
                mLabel.text = HDTextLanguage.TextManager.instance.GetText(TextKeyValue);
        }
	}

    // UILabel이 다시 돌아왔을때 계속 텍스트 바꾸기 추가
    public string text
    {  
        get
        {
            // Throws if mLabel is still null, i.e. read before Awake and before any setter has
            // fetched the UILabel.
            return mLabel.text;
        }
        set
        {
            // 텍스트가 나올수잇도록 함
            if (mLabel != null)
            {
                mLabel.text = value;
            }
            else
            {
                // This branch only fetches an existing UILabel and never adds one, so the next
                // line throws if the object has none.
                mLabel = GetComponent<UILabel>();
                mLabel.text = value;
                // 텍스트 변경 관리
                HDTextLanguage.TextManager.instance.AddTextData(mLabel);
                // Only this first-time path registers the label with TextManager and sets its
                // font; later sets only change the text.
                HDTextLanguage.TextManager.instance.SetFont(mLabel);
            }
        }      
    }

    /// <summary>
    /// UILabel 리턴
    /// </summary>
    /// <returns></returns>
    public UILabel GetUILabel()
    {
        return mLabel;
    }

    // 텍스트 값 바꿀때
    public void SetText(params string[] values)
    {
        // UILabel없다면
        if (mLabel == null)
        {
            // 기존의 UILabel이 있는지 체크
            if (GetComponent<UILabel>() == null)
               mLabel = gameObject.AddComponent<UILabel>();
            // UILabel참조
            else
                mLabel = GetComponent<UILabel>();
        }

        // UILabel이 있다면 텍스트 변경
        if (mLabel != null)
        {
            // The keyed text is a format string: with text "{0}/{1}" and values "3","5" the label
            // shows "3/5". Fewer values than placeholders makes string.Format throw.
            mLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText(TextKeyValue), values);
        }
        // 텍스트 설정 체크
        setFlag = true;
    }

    // 텍스트 뒤에 값 추가
    public void AddText(string value)
    {
        // UILabel 없다면
        if (mLabel == null)
        {
            // 기존의 UILabel이 있는지 체크
            if (GetComponent<UILabel>() == null)
                mLabel = gameObject.AddComponent<UILabel>();
            // UILabel참조
            else
                mLabel = GetComponent<UILabel>();

            // 폰트 변경
            HDTextLanguage.TextManager.instance.SetFont(mLabel);
        }

        // 텍스트 변경
        mLabel.text = HDTextLanguage.TextManager.instance.GetText(TextKeyValue);
        // The suffix goes after the freshly looked-up keyed text, so repeated calls replace the
        // suffix instead of piling suffixes up.
        mLabel.text += value;
        // 텍스트 변경 관리
        HDTextLanguage.TextManager.instance.AddTextData(mLabel);
        // 텍스트 설정 체크
        setFlag = true;
    }

    // 텍스트 강제로 넣기
    public void ForceText(string value)
    {
        // UILabel 없다면
        if (mLabel == null)
        {
            // 기존의 UILabel이 있는지 체크
            if (GetComponent<UILabel>() == null)
                mLabel = gameObject.AddComponent<UILabel>();
            // UILabel참조
            else
                mLabel = GetComponent<UILabel>();
            
            // 국가가 바꼇으면 폰트 바꿈
            if (DataManager.instance.m_eCountryCode != mCountryCode)
            {
                // The font is checked only when the label reference was just acquired; a label
                // found earlier keeps its font here.
                HDTextLanguage.TextManager.instance.SetFont(mLabel);
                mCountryCode = DataManager.instance.m_eCountryCode;
            }
        }

        // 텍스트 변경
        mLabel.text = value;
        // 텍스트 변경 관리
        HDTextLanguage.TextManager.instance.AddTextData(mLabel);
        // 텍스트 설정 체크
        setFlag = true;
    }

    // 텍스트 색 바꿀때
    public void SetColor(string color)
    {
        // Once any text setter has run, an existing label keeps its colour here; SetForceColor
        // changes it regardless.
        if (mLabel != null && !setFlag)
        {
            // The string is converted by HDUtil.hexToColor, so it must be in the form that helper
            // expects.
            mLabel.color = HDUtil.hexToColor(color);    
        }
        // UILable 없을때
        if (mLabel == null)
        {
            // 기존의 UILabel이 있는지 체크
            if (GetComponent<UILabel>() == null)
                mLabel = gameObject.AddComponent<UILabel>();
            // UILabel참조
            else
                mLabel = GetComponent<UILabel>();

            // A newly found or added label is coloured even when setFlag is true.
            mLabel.color = HDUtil.hexToColor(color);    
        }
    }

    // 텍스트 색 강제로 바꾸기
    public void SetForceColor(string color)
    {
        if (mLabel != null)
        {
            // Unlike SetColor, this ignores setFlag.
            mLabel.color = HDUtil.hexToColor(color);
        }
        else
        {
            // 기존의 UILabel이 있는지 체크
            if (GetComponent<UILabel>() == null)
                mLabel = gameObject.AddComponent<UILabel>();
            // UILabel참조
            else
                mLabel = GetComponent<UILabel>();

            mLabel.color = HDUtil.hexToColor(color);
        }
    }
    // 컬러값으로 강제로 바꾸기
    public void SetForceColor(Color color)
    {
        if (mLabel != null)
        {
            mLabel.color = color;
        }
        else
        {
            // 기존의 UILabel이 있는지 체크
            if (GetComponent<UILabel>() == null)
                mLabel = gameObject.AddComponent<UILabel>();
            // UILabel참조
            else
                mLabel = GetComponent<UILabel>();

            mLabel.color = color;
        }
    }
}
