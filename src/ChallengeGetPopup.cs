/*
 * Lists the challenge packages for one dungeon and gives each ChallengeCell its package data and a
 * purchase state. Setting fetches the packages by the dungeon's integer value and walks them in
 * order, advancing the state for each one that isExistChallengeProduct reports.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeGetPopup : DormeBex.PopupBase
{
	public ChallengeCell[] vCellList;
	
    public HDButton CloseButton;

	List<HDStruct.PackageStoreData> vPackageStoreData;
	
	DataManager DM;
    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();//배경전체
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;
		
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
        
        DM = DataManager.instance;

        if (CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }
    }

    protected override void StartPopup()
    {
    }

    protected override void EnablePopup()
    {
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
    }

    protected override void LateUpdatePopup()
    {
    }

    public void Setting(HDDefine.DungeonType dType)
    {
		// vCellList needs at least as many cells as this list has entries, or the loop throws when
		// it indexes a cell.
		vPackageStoreData = DM.mPackageStoreData.GetData((int)dType);
		// The state begins at Got and moves up one step for each package already bought. Once it
		// reaches Will (value 2) it is pinned there, so it never goes past that.
		HDDefine.ChallengePackageState state = HDDefine.ChallengePackageState.Got;
        // The dungeon type is cast to PackageConditionType for the check, so the two enums have to
        // share integer values.
        for (int i = 0; i < vPackageStoreData.Count; i++)
        {
		    //산건지 여부
		    if (DM.isExistChallengeProduct((HDDefine.PackageConditionType)dType, vPackageStoreData[i].nMissionCondition))
			    state++;
            if(state >= HDDefine.ChallengePackageState.Will)
            {
                state = HDDefine.ChallengePackageState.Will;
            }
			// Each cell gets the state as counted up to and including its own package: if the
			// first two are bought and the third is not, the third cell keeps the state reached
			// after the second.
			vCellList[i].Setting(vPackageStoreData[i], state);
		}
    }
}
