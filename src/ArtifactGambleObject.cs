/*
 * Runs one face-down box in an artifact gamble result. Setting hides the item and shows the box,
 * and ClickTouchButton starts the open effect and tells the owning ArtifactGamblePackagePopup.
 * Update then reveals the item 0.3 seconds later. OpenCelomonyEndFlag must be set from outside
 * before a touch is accepted, and OpenCompleteFlag blocks a second open of the same box until
 * Setting resets it. Items with a grade above 4 get the two-corner rect frame on reveal;
 * EffectCheck and EffectOff let callers turn that frame back on or off.
 */
using UnityEngine;
using HDDefine;
using DormeBex;
using HDSound;
using HDTextLanguage;

public class ArtifactGambleObject : MonoBehaviour
{
    public HDLabel NameLabel;
    public HDLabel TouchLabel;
    public InventoryObject ItemObject;

    public GameObject TouchButtonObject;

    public GameObject BoxObject;

    public HDRectEffect[] SSRectEffect;

    public ParticleSystem OpenEffect;

    DataManager DM;

    public ArtifactGamblePackagePopup AGPP;

    float OpenTime;
    bool OpenFlag;
    bool OpenCompleteFlag;
    /// <summary>
    /// Set from outside; touches are ignored while it is false.
    /// </summary>
    public bool OpenCelomonyEndFlag;

    /// <summary>
    /// Inventory index of the item inside the box, used for the grade lookups and the info popup.
    /// </summary>
    int mItemIndex;

    void Awake()
    {
        DM = DataManager.instance;
    }

    void Start()
    {
        OpenCompleteFlag = false;
    }

    void Update()
    {
        // OpenFlag is one-shot: it is set on touch and cleared here after the reveal, so the
        // reveal runs once per open.
        if (OpenFlag == true)
        {
            // Real time is used, so the delay still elapses when Time.timeScale is zero.
            if (Time.realtimeSinceStartup - OpenTime > 0.3f)
            {
                ItemObject.gameObject.SetActive(true);

                // 유물일떄만
                if (DM.GetInventoryItem(mItemIndex).stat.sGrade.Value > 4)
                {
                    SSRectEffect[0].PosSetting(HDRectEffect.RectEffectStartPos.TopLeft);
                    SSRectEffect[1].PosSetting(HDRectEffect.RectEffectStartPos.BottomRight);
                }
                // 아닐때는 끄기
                else
                {
                    SSRectEffect[0].gameObject.SetActive(false);
                    SSRectEffect[1].gameObject.SetActive(false);
                }
                BoxObject.SetActive(false);
                TouchButtonObject.SetActive(false);
                TouchLabel.gameObject.SetActive(false);


                OpenFlag = false;
            }
        }
    }

    public void Setting(int order, int ItemIndex)
    {
        mItemIndex = ItemIndex;
        // The item view is filled now but stays hidden until Update reveals it.
        ItemObject.ItemSetting(mItemIndex, false);
        ItemObject.gameObject.SetActive(false);
        SSRectEffect[0].gameObject.SetActive(false);
        SSRectEffect[1].gameObject.SetActive(false);
        BoxObject.SetActive(true);
        TouchButtonObject.SetActive(true);
        TouchLabel.gameObject.SetActive(true);

        OpenEffect.gameObject.SetActive(false);

        OpenFlag = false;
        OpenCompleteFlag = false;
    }

    public void ClickTouchButton()
    {
        // Touches are ignored until the opening sequence has ended, and again after this box has
        // been opened once.
        if (OpenCelomonyEndFlag == false || OpenCompleteFlag == true)
            return;

        OpenTime = Time.realtimeSinceStartup;

        OpenEffect.gameObject.SetActive(true);
        // Stopping before Play restarts the particle system from the beginning if it was still
        // playing.
        OpenEffect.Stop();
        OpenEffect.Play();

        OpenFlag = true;
        OpenCompleteFlag = true;
        
        // The popup is told at touch time, before the 0.3 second reveal has happened.
        AGPP.CompleteOpen();

        SoundManager.instance.SoundPlay(eSound.Gamble, 1f);
    }

    public void EffectOff()
    {
        SSRectEffect[0].gameObject.SetActive(false);
        SSRectEffect[1].gameObject.SetActive(false);
    }

    public void ClickItemInfo()
    {
        // Opens the result popup for this box's item and marks it as gamble output.
        CombinationResultPopup CRP = PopupManager.instance.CreatePopup<CombinationResultPopup>(PopupType.CombinationResultPopup);
        CRP.Setting(mItemIndex, ItemGambleType.Gamble3);
        // 일단 가임블이 끝났으니까
        CRP.mGamble = true;
    }

    /// <summary>
    /// Same grade check as the reveal, for callers that reapply the frame effect; a box not yet
    /// opened keeps its frame off.
    /// </summary>
    public void EffectCheck()
    {
        // 유물일떄만
        if (OpenCompleteFlag && DM.GetInventoryItem(mItemIndex).stat.sGrade.Value > 4)
        {
            SSRectEffect[0].PosSetting(HDRectEffect.RectEffectStartPos.TopLeft);
            SSRectEffect[1].PosSetting(HDRectEffect.RectEffectStartPos.BottomRight);
        }
        // 아닐때는 끄기
        else
        {
            SSRectEffect[0].gameObject.SetActive(false);
            SSRectEffect[1].gameObject.SetActive(false);
        }
    }
}
