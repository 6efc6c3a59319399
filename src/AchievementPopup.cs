/*
 * Shows the player's achievements in a scroll view that reuses seven cells. The cells are moved
 * and re-initialised as the list scrolls, instead of having one cell per achievement. Setting must
 * run first: it fills the gold and cash labels, records how far the window may advance and sizes
 * and places the cells. UpdatePopup recycles cells each frame from the scroll position.
 * LateUpdatePopup keeps the gold and cash labels in step with DataManager while this popup is on
 * top. Two buttons open the Google Play leaderboard and achievement screens.
 */
using UnityEngine;
using DormeBex;

public class AchievementPopup : DormeBex.PopupBase
{
	private DataManager				DM;

	#region public member variables
	
	public HDLabel					GoldLabel;
	public HDLabel					CashLabel;
	public Transform				AchievementTrans;
	public UIPanel					AchievementPanel;
	public UIScrollView				AchievementScrollView;
	public UIGrid					AchievementGrid;
	
	/// <summary>
	/// Must hold at least seven cells: initialisation and recycling both index it modulo 7.
	/// </summary>
	public AchievementCell[]		vAchievementCell;

	public HDButton CloseButton;
	#endregion
	
 #region private member variables
	/// <summary>
	/// Scroll window position in rows. The topmost cell shows row AchievementCellIndex - 2 and the
	/// bottom one row AchievementCellIndex + 4; it starts at 2 and never goes below it.
	/// </summary>
	private int						AchievementCellIndex				= 2;

	/// <summary>
	/// Highest value AchievementCellIndex may reach: achievement count minus 5. At that value the
	/// bottom cell shows the last achievement.
	/// </summary>
	private int						sItemInventoryValue					= 2;

	private int						InvenCellPlusMinus					= 0;

	private Vector2					AchievementCellSize;

	/// <summary>
	/// Last gold and cash values written to the labels, so LateUpdatePopup only reformats text when
	/// a value changes.
	/// </summary>
	private long					mInventoryGold						= 0L;

	private long					mInventoryCash						= 0L;
	
 #endregion

	#region Initialize
	protected override void InitializePopup ()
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

		DM = DataManager.instance;

		if( CloseButton != null )
			CloseButton.NoButtonFlag = true;
	}
	#endregion

	#region DormeBex.PopupBase Override Method
	protected override void StartPopup()
	{
	}
	
	protected override void EnablePopup()
	{
		// Draws the inner scroll panel one depth above this popup's panel, in the same sorting
		// order and ten render-queue slots later, so the cells render over the popup background.
		AchievementPanel.depth = m_Panel.depth + 1;
		AchievementPanel.sortingOrder = m_Panel.sortingOrder;
		AchievementPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
	}
	
	protected override void DisablePopup()
	{
	}
	
	protected override void UpdatePopup ()
	{
			// Scrolling forward by more than AchievementCellIndex rows moves the top cell to the
			// bottom. The backward branch only fires below AchievementCellIndex - 1 rows, and that
			// one-row gap keeps the two branches from alternating on a small jitter.
			if( AchievementTrans.localPosition.y > AchievementCellIndex * AchievementCellSize.y &&
			    sItemInventoryValue > AchievementCellIndex )
			{
				// Number of rows scrolled past the threshold, rounded up. For example, with cell
				// height h, index 2 and y = 2.5h, this gives ceil(0.5) = 1 recycle.
				InvenCellPlusMinus = Mathf.CeilToInt( ( AchievementTrans.localPosition.y - AchievementCellIndex * AchievementCellSize.y ) / AchievementCellSize.y );
				
				for( int i = 0; i < InvenCellPlusMinus; i++ )
				{
					if( sItemInventoryValue == AchievementCellIndex )	break;
					
					// Cell holding the top row (AchievementCellIndex - 2). It is moved down seven
					// rows and then shows row AchievementCellIndex + 4 after the increment. From
					// the start, cell 0 (row 0) becomes row 7.
					AchievementCell ac = vAchievementCell[ ( AchievementCellIndex - 2 ) % 7 ];
					Vector3 pos = ac.CellTrans.localPosition;
					pos.y -= ( AchievementCellSize.y * 7.0f );
					ac.CellTrans.localPosition = pos ;
					
					AchievementCellIndex++ ;
					
					int newindex = AchievementCellIndex + 5 - 1;
					
					ac.Init( newindex );
				}
				
				// The cells have moved, so the scroll view recomputes its bounds, and
				// DisableSpring stops any spring movement based on the old ones.
				AchievementScrollView.UpdateBounds();
				AchievementScrollView.DisableSpring();
			}
			else if( AchievementCellIndex > 2 )
			{
				if( AchievementTrans.localPosition.y < ( AchievementCellIndex - 1 ) * AchievementCellSize.y )
				{
					InvenCellPlusMinus = Mathf.CeilToInt( ( ( AchievementCellIndex - 1 ) * AchievementCellSize.y - AchievementTrans.localPosition.y ) / AchievementCellSize.y );
					
					for( int i = 0; i < InvenCellPlusMinus; i++ )
					{
						if( AchievementCellIndex == 2 )	break;

						// Cell holding the bottom row (AchievementCellIndex + 4). It is moved up
						// seven rows and after the decrement shows row AchievementCellIndex - 2.
						// From index 3, cell 0 (row 7) returns to row 0.
						AchievementCell ac = vAchievementCell[ ( AchievementCellIndex + 4 ) % 7 ];
						Vector3 pos = ac.CellTrans.localPosition;
						pos.y += ( AchievementCellSize.y * 7.0f );
						ac.CellTrans.localPosition = pos ;
						
						AchievementCellIndex-- ;
						
						int newIndex = AchievementCellIndex - 2;
						
						ac.Init( newIndex );
					}
					
					AchievementScrollView.UpdateBounds();
					AchievementScrollView.DisableSpring();
				}
			}
	}
	
	protected override void LateUpdatePopup()
	{
		// Labels refresh only while this popup is topmost.
		if( DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType )
		{
			if( mInventoryGold != DM.sGold.Value )
			{
				GoldLabel.text = string.Format( Common.numberFormat, DM.sGold.Value );

				mInventoryGold = DM.sGold.Value;
			}

			if( mInventoryCash != DM.sCash.Value )
			{
				CashLabel.text = string.Format( Common.numberFormat, DM.sCash.Value );
				
				mInventoryCash = DM.sCash.Value;
			}
		}
	}
	#endregion

	#region public member functions
	public void Setting()
	{
		GoldLabel.text = string.Format( Common.numberFormat, DM.sGold.Value );
		
		CashLabel.text = string.Format( Common.numberFormat, DM.sCash.Value );

		// For example, 12 achievements give 7, so forward recycling stops when the bottom cell
		// shows row 11.
		sItemInventoryValue = DM.mAchievementData.GetCount() - 5;

		AchievementInitialize();
	}

	private void AchievementInitialize()
	{
		// Cells are sized from a 670 by 245 layout on a 720-wide base. The screen width is used
		// when it is narrower than the background. A 540 screen gives ratio 0.75, so cells are
		// 502.5 by 183.75 and the widgets are truncated to 502 by 183.
		float ratio = MainBackgroundSprite.width / 720.0f;
		
		if( DM.ScreenSize.x < MainBackgroundSprite.width )
			ratio = DM.ScreenSize.x / 720.0f;

		AchievementCellSize = new Vector2 ( 670.0f * ratio, 245.0f * ratio ) ;

		AchievementGrid.cellWidth = AchievementCellSize.x;

		AchievementGrid.cellHeight = AchievementCellSize.y;
		
		for( int i = 0; i < vAchievementCell.Length; i++ )
		{
			vAchievementCell[i].GetComponent<UIWidget>().width = ( int )AchievementCellSize.x;
			vAchievementCell[i].GetComponent<UIWidget>().height = ( int )AchievementCellSize.y;
		}

		// The grid is repositioned and the scroll view reset before the cells are loaded with rows
		// 0 to 6, matching AchievementCellIndex = 2.
		AchievementGrid.Reposition();

		AchievementScrollView.ResetPosition();

		for( int i = 0; i < 7; i++ )
		{
			vAchievementCell[i].Init( i );
		}
		
		AchievementCellIndex = 2;
	}

	private void InventoryRefresh()
	{
		// Asks each of the seven reused cells to refresh its own content.
		for( int i = 0; i < 7; i++ )
		{
			vAchievementCell[i].Refresh();
		}
	}
	#endregion

	public void ClickLeaderBoard()
	{
		HDSocial.SocialManager.instance.ShowLeaderboard( HDDefine.SocialType.GooglePlay );
	}

	public void ClickAchievementBoard()
	{
		HDSocial.SocialManager.instance.ShowAchievement( HDDefine.SocialType.GooglePlay );
	}
}
