/*
 * One cell in the world stage list. Setting shows the stage name, ticket cost, boss attribute,
 * earned stars and a lock. The cell is locked when the previous stage of the same world is not
 * cleared on the current difficulty. ClickGo records the chosen stage in DataManager and opens
 * deck selection for the world dungeon. DataManager is fetched lazily by both entry points, so
 * either may run first.
 */
using UnityEngine;
using System.Text;

public class WorldSelectCell : MonoBehaviour
{
	#region public member variables

	public HDLabel					mStageLabel;

	public UISprite[]				mStarSprites;

	public UISprite					mBossAttributeSprite;

	public GameObject				LockObject;

	public UILabel					mTicketCountLabel;

	private HDStruct.WorldMapInfoData	mWorldMapInfoData;

	public Transform				CellTrans;
	#endregion
	
 #region private member variables
	
	private StringBuilder					sb;
	
	private int								mCellIndex;

	private DataManager						DM;
 #endregion

	#region public member functions

	public void Setting( HDStruct.WorldMapInfoData data )
	{
		if( DM == null )
			DM = DataManager.instance;
		
		if( sb == null )
			sb = new StringBuilder();

		mWorldMapInfoData = data;

		mCellIndex = mWorldMapInfoData.nStage;

		// The ticket cost is shown with a leading minus, so a stage needing 3 tickets reads -3.
		mTicketCountLabel.text = string.Format("-{0}", mWorldMapInfoData.nNeedTicket);

		// World and stage are stored zero-based and shown one-based. World 0, stage 4 reads 1-5.
		mStageLabel.ForceText( string.Format( "{0}-{1}", mWorldMapInfoData.nWorld + 1, mCellIndex + 1 ) );

		settingAttribute( DM.mWorldMonsterData.GetBossAttributeType( DM.mDifficultyType, mWorldMapInfoData.nWorld, mCellIndex ) );

		int clearStar = DM.GetClearStarCount( DM.mDifficultyType, mWorldMapInfoData.nWorld, mCellIndex );

		// All three stars start as ui_worldmap_17, and the first clearStar of them become
		// ui_worldmap_16. For example, clearStar 2 changes stars 0 and 1.
		mStarSprites[0].spriteName = "ui_worldmap_17";
		mStarSprites[1].spriteName = "ui_worldmap_17";
		mStarSprites[2].spriteName = "ui_worldmap_17";

		for( int i = 0; i < 3; i++ )
		{
			if( clearStar > i )
				mStarSprites[i].spriteName = "ui_worldmap_16";
		}

		// The first stage of a world is never locked. A later stage is locked while stage index -
		// 1 has no clear flag for the current difficulty.
		if( mCellIndex > 0 )
			LockObject.SetActive( !DM.GetClearStageFlag( DM.mDifficultyType, mWorldMapInfoData.nWorld, mCellIndex - 1 ) );
		else
			LockObject.SetActive( false );


	}

	public void Refresh( int heroIndex )
	{

	}

	#endregion

	#region Private function

	/// <summary>
	/// Maps 0 to 4 onto star1 to star5; any other index falls back to star1.
	/// </summary>
	private string getStar( int index )
	{
		switch( index )
		{
			case 0:
				return "star1";

			case 1:
				return "star2";

			case 2:
				return "star3";

			case 3:
				return "star4";

			case 4:
				return "star5";

			default:
				return "star1";
		}
	}

	private void settingAttribute( HDDefine.AttributeType aType )
	{
		// There is no default branch, so an attribute type not listed here leaves the sprite this
		// cell showed before.
		switch( aType )
		{
			case HDDefine.AttributeType.Fire:
				mBossAttributeSprite.spriteName = "ui_attribute_1";
				break;
				
			case HDDefine.AttributeType.Water:
				mBossAttributeSprite.spriteName = "ui_attribute_2";
				break;
				
			case HDDefine.AttributeType.Thunder:
				mBossAttributeSprite.spriteName = "ui_attribute_3";
				break;
				
			case HDDefine.AttributeType.Earth:
				mBossAttributeSprite.spriteName = "ui_attribute_4";
				break;
				
			case HDDefine.AttributeType.Dark:
				mBossAttributeSprite.spriteName = "ui_attribute_5";
				break;
				
			case HDDefine.AttributeType.Light:
				mBossAttributeSprite.spriteName = "ui_attribute_6";
				break;
				
			case HDDefine.AttributeType.Neutral:
				mBossAttributeSprite.spriteName = "ui_main_47";
				break;
		}
	}

	#endregion

	public void ClickGo()
	{
		if( DM == null )
			DM = DataManager.instance;

		// The stage index is stored before the deck popup opens, so the selection that follows can
		// read it from DataManager.
		DM.mWorldMapNowStageIndex = mCellIndex;

		SelectDeckPopup sdp = DormeBex.PopupManager.instance.CreatePopup<SelectDeckPopup>( HDDefine.PopupType.SelectDeckPopup );

		sdp.Setting( HDDefine.DeckType.World, HDDefine.DungeonType.WorldDungeon );
	}
}
