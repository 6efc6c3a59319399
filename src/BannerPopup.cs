/*
 * Shows a banner for one of several other games, with a scrollable row of small buttons that
 * switch banners and a main button that opens the shown game's store page. Setting picks which
 * small buttons appear from the country code and chooses a random starting banner. GameChange
 * activates the matching banner object and, for some games, a country-specific variant.
 * LateUpdatePopup keeps the banner image opaque until DeleteMethod sets closeFlag.
 */
using System.Resources;
using UnityEngine;
using System;
using HDDefine;
using DormeBex;
using HDSound;
using HDStruct;
using HDTextLanguage;
using LitJson;
using LanviRex;

public class BannerPopup : PopupBase
{
	public UISprite Image;

	private bool zombie;
	/// <summary>
	/// Set by DeleteMethod; once it is true, LateUpdatePopup stops forcing the image alpha.
	/// </summary>
	private bool closeFlag;

	public UIAtlas StealerAtlas;

	/// <summary>
	/// Indexed by (int)BannerType, so the entries must follow the enum's order.
	/// </summary>
	public GameObject[] GameADs;

	public GameObject[] SwordKnightLanguage;
	public GameObject[] FarmingLanguage;
	public GameObject[] AssassinLanguage;
	public GameObject[] BrickBreakerLanguage;
	public GameObject[] Assassin2Language;

	public UIPanel BottomScrollView;

	public UISprite fourSprite;
	public UIButton fourButton;
	public HDLabel fourLabel;

	public GameObject fiveButton;
	public GameObject[] SmallButtons;
	public UIGrid Grid;
	public Transform HideParent;

	public UIScrollView mScrollView;

	/// <summary>
	/// Banner currently shown; ClickBannerButton reads it to choose the page to open.
	/// </summary>
	private BannerType bannerType;

	/// <summary>
	/// Wires the base popup's tweens, including the background alpha tween, and routes closing to
	/// DeleteMethod.
	/// </summary>
	protected override void InitializePopup ()
	{
        // 만약에 떠 있는 상태에서 이 팝업이 다른 팝업에 의해서 재활성화가 될 경우를 대비하여 초기화를 여기서 함
        base.m_MeObject = gameObject;

        base.m_TweenPosition = GetComponentInChildren<TweenPosition>();
        base.m_TweenRotation = GetComponentInChildren<TweenRotation>();
        base.m_TweenScale = GetComponentInChildren<TweenScale>();
        base.m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        base.m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        base.m_Panel = GetComponent<UIPanel>();

        base.BackgroundObject = transform.Find("BackgroundPanel").gameObject;

		SetAppearAnimationType (PopupAnimationType.Scale2);

		DeleteDelegate = new CloseDelegate (this.DeleteMethod);
	}

	protected override void StartPopup()
	{

	}

	protected override void EnablePopup( )
	{
		// Puts the bottom scroll view above this popup's panel: its render queue starts 10 later,
		// its depth is 20 higher and its sorting order is 1 higher.
		BottomScrollView.startingRenderQueue = m_Panel.startingRenderQueue + 10;
		BottomScrollView.depth = m_Panel.depth + 20;
		BottomScrollView.sortingOrder = m_Panel.sortingOrder + 1;
	}

	protected override void DisablePopup( )
	{
	}

	protected override void UpdatePopup( )
	{
	}

	protected override void LateUpdatePopup( )
	{
		// Forces the image to full opacity every frame until closing starts, after which alpha is
		// left free to change.
		if (Image.alpha != 1 && closeFlag == false) {
			Image.alpha = 1;
		}
	}

	public void Setting( )
	{
		// Moves all nine small buttons under HideParent first, so the array needs at least nine
		// entries and only the buttons reparented below appear in the grid.
		for (int i = 0; i < 9; i++) {
			SmallButtons[i].transform.parent = HideParent;
		}

		int tempRand = 0;

		// JP, CN and TW get four buttons and a random start among Farming, Assassin, TapTown and
		// Zombie; integer Range(0, 4) yields 0 to 3.
		if (DataManager.instance.m_eCountryCode == HDCountryCode.JP || DataManager.instance.m_eCountryCode == HDCountryCode.CN || DataManager.instance.m_eCountryCode == HDCountryCode.TW) {
			tempRand = UnityEngine.Random.Range (0, 4);

			SmallButtons[5].transform.parent = Grid.transform;
			SmallButtons[2].transform.parent = Grid.transform;
			SmallButtons[1].transform.parent = Grid.transform;
			SmallButtons[3].transform.parent = Grid.transform;

			switch (tempRand) {
			case 0:
				GameChange (BannerType.Farming);
				break;
			case 1:
				GameChange (BannerType.Assassin);
				break;
			case 2:
				GameChange (BannerType.TapTown);
				break;
			case 3:
				GameChange (BannerType.Zombie);
				break;
			}
		} else {
			// Every other country gets six buttons, and Range(0, 5) picks one of five starting
			// banners, 0 to 4.
			SmallButtons[7].transform.parent = Grid.transform;
			SmallButtons[8].transform.parent = Grid.transform;
			SmallButtons[6].transform.parent = Grid.transform;

			SmallButtons[5].transform.parent = Grid.transform;
			SmallButtons[1].transform.parent = Grid.transform;
			SmallButtons[3].transform.parent = Grid.transform;

			tempRand = UnityEngine.Random.Range (0, 5);

			switch (tempRand) {
			case 0:
				GameChange (BannerType.Farming);
				break;
			case 1:
				GameChange (BannerType.Assassin2);
				break;
			case 2:
				GameChange (BannerType.TapTown);
				break;
			case 3:
				GameChange (BannerType.BrickBreaker);
				break;
			case 4:
				GameChange (BannerType.EvolutionHero);
				break;
			}
		}
		
		// Reposition lays out the buttons now under Grid, and ResetPosition returns the scroll
		// view to its start.
		Grid.Reposition ();
		mScrollView.ResetPosition ();
	}

	/// <summary>
	/// Only sets closeFlag; ExitButton follows it with ClosePopup.
	/// </summary>
	public void DeleteMethod()
	{
		closeFlag = true;
	}
	public void ExitButton( )
	{
		DeleteMethod ();
		ClosePopup ();
	}

	/// <summary>
	/// Button handlers; each one shows a single banner through GameChange.
	/// </summary>
	public void ClickGameChange_Hero()
	{
		GameChange (BannerType.Hero);
	}

	public void ClickGameChange_TapTown( )
	{
		GameChange (BannerType.TapTown);
	}

	public void ClickGameChange_Assassin( )
	{
		GameChange (BannerType.Assassin);
	}

	public void ClickGameChange_Zombie( )
	{
		GameChange (BannerType.Zombie);
	}

	public void ClickGameChange_SwordKnights( )
	{
		GameChange (BannerType.SwordKnight);
	}

	public void ClickGameChange_Farming( )
	{
		GameChange (BannerType.Farming);
	}

	public void ClickGameChange_EvolutionHero( )
	{
		GameChange (BannerType.EvolutionHero);
	}

	public void ClickGameChange_BrickBreaker( )
	{
		GameChange (BannerType.BrickBreaker);
	}

	public void ClickGameChange_Assassin2( )
	{
		GameChange (BannerType.Assassin2);
	}

	/// <summary>
	/// Hides every banner, then shows the one for bType, whose value must be a valid index into
	/// GameADs.
	/// </summary>
	private void GameChange( BannerType bType)
	{
		bannerType = bType;

		for (int i = 0; i < GameADs.Length; i++) {
			GameADs [i].SetActive (false);
		}

		GameADs [(int)bannerType].SetActive (true);

		switch (bannerType) {
		case BannerType.Farming:
			// Farming: KR shows entry 0, TW entry 1 and any other country entry 2.
			switch (DataManager.instance.m_eCountryCode) {
			case HDCountryCode.KR:
				FarmingLanguage [0].SetActive (true);
				FarmingLanguage [1].SetActive (false);
				FarmingLanguage [2].SetActive (false);
				break;
			case HDCountryCode.TW:
				FarmingLanguage [0].SetActive (false);
				FarmingLanguage [1].SetActive (true);
				FarmingLanguage [2].SetActive (false);
				break;
			default:
				FarmingLanguage [0].SetActive (false);
				FarmingLanguage [1].SetActive (false);
				FarmingLanguage [2].SetActive (true);
				break;
			}
			break;
		case BannerType.SwordKnight:
			// SwordKnight: KR shows entry 2, TW entry 1, JP entry 3 and any other country entry 0.
			switch (DataManager.instance.m_eCountryCode) {
			case HDCountryCode.KR:
				SwordKnightLanguage [0].SetActive (false);
				SwordKnightLanguage [1].SetActive (false);
				SwordKnightLanguage [2].SetActive (true);
				SwordKnightLanguage [3].SetActive (false);
				break;
			case HDCountryCode.TW:
				SwordKnightLanguage [0].SetActive (false);
				SwordKnightLanguage [1].SetActive (true);
				SwordKnightLanguage [2].SetActive (false);
				SwordKnightLanguage [3].SetActive (false);
				break;
			case HDCountryCode.JP:
				SwordKnightLanguage [0].SetActive (false);
				SwordKnightLanguage [1].SetActive (false);
				SwordKnightLanguage [2].SetActive (false);
				SwordKnightLanguage [3].SetActive (true);
				break;
			default:
				SwordKnightLanguage [0].SetActive (true);
				SwordKnightLanguage [1].SetActive (false);
				SwordKnightLanguage [2].SetActive (false);
				SwordKnightLanguage [3].SetActive (false);
				break;
			}

			break;
		case BannerType.Assassin:
			// Assassin: KR shows entry 0, JP entry 2 and any other country entry 1.
			switch (DataManager.instance.m_eCountryCode) {
			case HDCountryCode.KR:
				AssassinLanguage [0].SetActive (true);
				AssassinLanguage [1].SetActive (false);
				AssassinLanguage [2].SetActive (false);
				break;
			case HDCountryCode.JP:
				AssassinLanguage [0].SetActive (false);
				AssassinLanguage [1].SetActive (false);
				AssassinLanguage [2].SetActive (true);
				break;
			default:
				AssassinLanguage [0].SetActive (false);
				AssassinLanguage [1].SetActive (true);
				AssassinLanguage [2].SetActive (false);
				break;
			}

			break;
		// TapTown, Zombie, EvolutionHero and Hero have no country variants to switch.
		case BannerType.TapTown:
			break;
		case BannerType.Zombie:
            // 특별한 처리는 없음
			break;
		case BannerType.EvolutionHero:
            // 특별한 처리는 없음
            break;
		case BannerType.Hero:
            // 특별한 처리는 없음
            break;
		case BannerType.BrickBreaker:
			// BrickBreaker: KR shows entry 1 and any other country entry 0.
			switch (DataManager.instance.m_eCountryCode) {
			case HDCountryCode.KR:
				BrickBreakerLanguage [0].SetActive (false);
				BrickBreakerLanguage [1].SetActive (true);
				break;
			default:
				BrickBreakerLanguage [0].SetActive (true);
				BrickBreakerLanguage [1].SetActive (false);
				break;
			}

			break;
		case BannerType.Assassin2:
			// Assassin2: KR shows entry 0 and any other country entry 1.
			switch (DataManager.instance.m_eCountryCode) {
			case HDCountryCode.KR:
				Assassin2Language [0].SetActive (true);
				Assassin2Language [1].SetActive (false);
				break;
			default:
				Assassin2Language [0].SetActive (false);
				Assassin2Language [1].SetActive (true);
				break;
			}

			break;
		}
	}

	/// <summary>
	/// Opens the store page for the current banner with Application.OpenURL. Hero has no case, so
	/// the button does nothing while that banner is shown.
	/// </summary>
	public void ClickBannerButton( )
	{
		switch (bannerType) {
		case BannerType.Farming:
			Application.OpenURL("market://details?id=com.example.farmingtower");
			break;
		case BannerType.SwordKnight:
			Application.OpenURL("market://details?id=com.example.stealerg");
			break;
		case BannerType.TapTown:
			Application.OpenURL("market://details?id=com.example.herostores");
			break;
		case BannerType.Zombie:
			Application.OpenURL("market://details?id=com.example.zombieshooter");
			break;
		case BannerType.Assassin:
			Application.OpenURL("market://details?id=com.example.heroassassin");
			break;
		case BannerType.EvolutionHero:
			Application.OpenURL("market://details?id=com.example.evolutionhero");
			break;
		case BannerType.BrickBreaker:
			Application.OpenURL("market://details?id=com.example.mercenary");
			break;
		case BannerType.Assassin2:
			Application.OpenURL("market://details?id=com.example.heroassassin2");
			break;
		}
	}
}
