/*
 * Repairs, in one action, every damaged piece of equipment across the first five dungeon types.
 * Each dungeon type has five equip slots. Setting computes and shows the total gold cost. The yes
 * button recomputes the cost from current durability, checks gold, spends it, restores each item's
 * durability and grants forge experience. Both passes use the same rule for which items count and
 * what each costs.
 */
using UnityEngine;
using System.Text;
using DormeBex;
using HDTextLanguage;

public class AllRepairPopup : PopupBase
{
	private StringBuilder sb;

	private int gold;

	/// <summary>
	/// Cleared by Setting and set on the first yes click. It stays set even when gold is short, so
	/// the yes button does nothing more until Setting runs again.
	/// </summary>
	private bool mClickFlag;

	public delegate void ButtonDelegate();
	public ButtonDelegate mYesDelegate;

	public HDButton CloseButton;
	
	public HDLabel BuyTitleLabel;
	public HDLabel BuyCommentLabel;
	public HDLabel BuyButtonLabel;
	public HDLabel MagicStoneLabel;

	private DataManager DM;

	protected override void InitializePopup()
	{	
		m_MeObject = gameObject;
		m_TweenPosition = GetComponentInChildren<TweenPosition>();
		m_TweenRotation = GetComponentInChildren<TweenRotation>();
		m_TweenScale = GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = GetComponent<UIPanel>();
		BackgroundObject = transform.Find( "BackgroundPanel" ).gameObject;
		SetAppearAnimationType( HDDefine.PopupAnimationType.Scale2 );

		if( CloseButton != null )
			CloseButton.NoButtonFlag = true;

		DM = DataManager.instance;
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
	
	protected override void UpdatePopup ()
	{
	}
	
	protected override void LateUpdatePopup()
	{
	}

	public void Setting()
	{
		gold = 0;

		for( int i = 0; i < 5; i++ )
		{
			for( int j = 0; j < 5; j++ )
			{
				// A slot counts only if it holds an item (index not -1) with a universal object
				// whose durability is below its maximum; full items cost nothing.
				if( DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mObjectIndex != -1 && 
				    DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO != null &&
				    ( float )DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurability.Value < DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurabilityMax.Value  )
				{
					// Cost per item is the missing durability fraction in tenths, rounded up,
					// times the grade's repair price. Durability 50 of 100 gives 5 units, and 99
					// of 100 gives 0.1, which rounds up to 1 unit. sGrade is used 1-based, so
					// grade 1 reads WeaponRepairCost[0].
					float repairPercent = 1.0f - ( float )DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurability.Value / ( float )DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurabilityMax.Value;

					repairPercent *= 10.0f;

					gold += Mathf.CeilToInt( repairPercent ) * Common.WeaponRepairCost[DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sGrade.Value - 1];
				}
			}
		}
		MagicStoneLabel.text = string.Format( Common.numberFormat, gold );

		mClickFlag = false;
	}

	public void ClickYesButton()
	{
		if( mClickFlag ==  true )	return;

		mClickFlag = true;

		// The total is rebuilt here rather than reusing Setting's figure, so the charge matches
		// durability at the moment of the click.
		gold = 0;
		
		for( int i = 0; i < 5; i++ )
		{
			for( int j = 0; j < 5; j++ )
			{
				if( DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mObjectIndex != -1 && 
				   DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO != null &&
				   ( float )DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurability.Value < DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurabilityMax.Value )
				{
					float repairPercent = 1.0f - ( float )DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurability.Value / ( float )DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurabilityMax.Value;
					
					repairPercent *= 10.0f;
					
					gold += Mathf.CeilToInt( repairPercent ) * Common.WeaponRepairCost[DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sGrade.Value - 1];
				}
			}
		}		
		MagicStoneLabel.text = string.Format( Common.numberFormat, gold );

		// Repair proceeds only if the full total is affordable; otherwise nothing is charged or
		// repaired and a gold-lack toast is shown.
		if( gold <= DataManager.instance.sGold.Value )
		{
			DataManager.instance.useGold( gold );
			
			UniversalObject mTempUO = null;

			for( int i = 0; i < 5; i++ )
			{
				for( int j = 0; j < 5; j++ )
				{
					if( DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mObjectIndex != -1 && 
					  DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO != null && 
					   ( float )DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurability.Value < DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO.stat.sDurabilityMax.Value  )
					{
						mTempUO = DM.mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonEquipObjects[j].mUO;
						
						DM.TouchBlock( true );

						// Experience is granted per point of missing durability, so it must be
						// computed before the next line restores durability to maximum.
						DM.BuidingExpUp( HDDefine.BuildingType.ForgeHouse, Common.WeaponRepairPerExp * ( mTempUO.stat.sDurabilityMax.Value - mTempUO.stat.sDurability.Value ) );
						
						mTempUO.stat.sDurability.Value = mTempUO.stat.sDurabilityMax.Value;

						// The guide mission count and the repair sound fire once per repaired
						// item, between the TouchBlock on/off pair.
						DM.AddGuideCount( HDDefine.GuideMissionType.ItemRepair, 0 );

						HDSound.SoundManager.instance.SoundPlay( HDSound.eSound.Repair, 1.0f );

						DM.TouchBlock( false );
					}
				}
			}
			
			// Only the dungeon currently on screen is refreshed, and only when its type is one of
			// the first five that were repaired.
			if( ( int )DataManager.instance.mNowViewDungeon < 5 )
				DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].DungeonEquipInfoRefresh( false, false, false );
			
			PopupManager.instance.CreateToast( TextManager.instance.GetText( "RepairCompleteText" ), false );
			
			ClosePopup();
		}
		else
			PopupManager.instance.CreateToast( TextManager.instance.GetText( "Common_GoldLack" ), false );
	}
	
	private void DeleteMethod()
	{
		ClosePopup();
	}
}
