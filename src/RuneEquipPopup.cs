/*
 * Shows a confirmation popup for equipping one rune onto the weapon chosen in
 * DataManager.mRuneSelectWeaponIndex. InitializePopup must run first, because it caches the
 * DataManager that every later call reads. Setting(RuneIndex) then loads the weapon, the rune item
 * and the rune's cost and ability data, which is keyed by rune type and reinforce level. It fills
 * the title, sprite, ability text and gold label from that data. ClickEquip reuses the mRuneItem
 * and mRuneInfoData stored by Setting to charge the gold, equip the rune and update the other rune
 * popups, so Setting has to be called before the equip button is pressed.
 */
#region using statements

using UnityEngine;

using DormeBex;

using System.Text;

using UObject = UnityEngine.Object;

#endregion

/// <summary>
/// 룬 장착 팝업
/// </summary>
public class RuneEquipPopup : PopupBase
{
	// 제목
	public HDLabel mTitleLabel;
	// 능력치 효과
	public HDLabel mRuneAbilityLabel;
	// 이술 룬 스프라이트 스마트 프레임
	public UIWidget mSpriteRect;
	// 이술 룬 스프라이트
	public UISprite mRuneSprite;
	// 사용 골드
	public HDLabel mGoldLabel;

	// 무기 정보 객체
	private UniversalObject mUO;
	// 문자열 빌더
	private StringBuilder sb;
	// 데이터 관리자
	private DataManager DM;
	// 이술 룬
	private HDStruct.RuneItem mRuneItem;
	// 이술 룬 강화 데이터
	private HDStruct.RuneInfoData mRuneInfoData;

	// 닫기 버튼
	public HDButton CloseButton;

	#region [Function]
	/// <summary>
	/// 팝업 초기화.
	/// </summary>
	protected override void InitializePopup()
	{
		// 각종 컴포넌트 캐싱
		m_MeObject = this.gameObject;
		// GetComponentInChildren checks this object first and then its active children, so each
		// tween field gets the first match it finds. A field stays null when no such tween exists.
		m_TweenPosition = GetComponentInChildren<TweenPosition>();
		m_TweenRotation = GetComponentInChildren<TweenRotation>();
		m_TweenScale = GetComponentInChildren<TweenScale>();
		// The two alpha tweens are not found by the hierarchy search above. They are read directly
		// from the main and back background sprites, so those sprites must carry a TweenAlpha
		// themselves.
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = this.GetComponent<UIPanel>();
		// transform.Find only looks for a direct child with this exact name. If no such child
		// exists, Find returns null and reading .gameObject throws during initialization.
		BackgroundObject = transform.Find("BackgroundPanel").gameObject;

		// The appear animation style is chosen here, once, in the same initialization step that
		// caches the tween components above.
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

		// 강제로 닫기 버튼을 제외시킨다
		if (CloseButton != null)
		{
			// The null check lets this popup be used without a close button assigned in the
			// inspector; the flag is only set when one is present.
			CloseButton.NoButtonFlag = true;
		}

		// 데이터 관리자
		DM = DataManager.instance;
	}

	/// <summary>
	/// 처음 팝업 시작할때 호출됨.(turn off O/X 상관없음)
	/// </summary>
	protected override void StartPopup()
	{
	}

	/// <summary>
	/// 팝업 시작안할 경우(turn off)에는 호출 안됨. / turn on/off 할 때마다 호출됨.
	/// </summary>
	protected override void EnablePopup()
	{
	}

	/// <summary>
	/// 팝업 비활성화.
	/// </summary>
	protected override void DisablePopup()
	{
	}

	/// <summary>
	/// 업데이트.
	/// </summary>
	protected override void UpdatePopup()
	{
	}

	/// <summary>
	/// 업데이트 이후.
	/// </summary>
	protected override void LateUpdatePopup()
	{
	}

	/// <summary>
	/// 세팅한다.
	/// </summary>
	/// <param name="RuneIndex">이술 룬 인덱스</param>
	public void Setting(int RuneIndex)
	{
		// 무기 정보를 얻어온다
		mUO = DM.GetInventoryItem(DM.mRuneSelectWeaponIndex);
		// 이술 룬을 얻어온다
		mRuneItem = DM.GetRuneInventoryItem(RuneIndex);
		// 데이터를 얻어온다
		mRuneInfoData = DM.mRuneData.GetData(mRuneItem.eRuneType, mRuneItem.nRuneReinforce.Value);

		// 타이틀 정보 세팅
		mTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneEquipTitleText"),
				HDTextLanguage.TextManager.instance.GetText(mUO.UniversalName)));

		// 스프라이트 세팅
		SpriteSetting();
		// 능력치 세팅
		RuneAbilityTextSetting();

		// 사용할 골드량을 설정한다
		mGoldLabel.ForceText(string.Format(Common.numberFormat, mRuneInfoData.nUseCost));
	}
	#endregion

	#region [Button Function]
	/// <summary>
	/// 장착 버튼 (<클릭>)
	/// </summary>
	public void ClickEquip()
	{
		// The test uses <=, so a balance exactly equal to the cost is enough: with a cost of 500
		// and 500 gold the equip goes ahead. The cost comes from mRuneInfoData, so this depends on
		// Setting having run for the rune now shown.
		if (mRuneInfoData.nUseCost <= DM.sGold.Value)
		{
			// 재화 사용
			DM.useGold(mRuneInfoData.nUseCost);

			// 룬을 장착한다
			DM.RuneEquip(mRuneItem.nUniqueIndex);

			// 룬 인벤토리 팝업을 닫는다
			var RuneInfoPopup = PopupManager.instance.GetPopup<RuneInfoPopup>(HDDefine.PopupType.RuneInfoPopup);
			// GetPopup can give back null, for example when that popup is not open, so each lookup
			// is checked before use.
			if (RuneInfoPopup != null)
			{
				// The rune info popup is closed only after the gold is spent and the rune is
				// equipped, so closing it never happens for a failed equip.
				RuneInfoPopup.ClosePopup();
			}

			// The use popup is looked up after RuneEquip has run, so its refresh reads data that
			// already includes the newly equipped rune.
			var RuneUsePopup = PopupManager.instance.GetPopup<RuneUsePopup>(HDDefine.PopupType.RuneUsePopup);
			if (RuneUsePopup != null)
			{
				// Refreshing, rather than closing, keeps the use popup open with the updated equip
				// state.
				RuneUsePopup.RefreshInfomation();
			}

			// This popup closes itself last, after the other popups have been handled.
			ClosePopup();
		}
		else
		{
			// When gold is short nothing is spent or equipped; only a toast is shown, and this
			// popup stays open so the player can cancel.
			PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_GoldLack"), false);
		}
	}
	#endregion
	
	#region [Sprite]
	/// <summary>
	/// 스프라이트를 세팅한다
	/// </summary>
	private void SpriteSetting()
	{
		// 스프라이트 이름을 설정한다
		mRuneSprite.spriteName = DM.GetRuneSpriteName(mRuneItem.eRuneType, mRuneItem.nRuneReinforce.Value);
		// MakePixelPerfect resets the widget to the sprite's native size. Because of this, the
		// scaling below always starts from the native dimensions rather than from a size left by
		// an earlier Setting call.
		mRuneSprite.MakePixelPerfect();

		// Each rune shape has its own offset, which is subtracted from the fit ratio below rather
		// than multiplied into it.
		float percent = 0f;
		// Only Rectangle, Pentagon and Hexagon have their own offsets. Triangle, Circle, Star and
		// any other type fall through to 0.7.
		switch (mRuneItem.eRuneType)
		{
			case HDDefine.RuneType.Rectangle: percent = 0.9f; break;
			case HDDefine.RuneType.Pentagon: percent = 0.67f; break;
			case HDDefine.RuneType.Hexagon: percent = 0.65f; break;
			// For example, a 200-wide frame and a 100-wide native sprite give a ratio of 2.0. A
			// Rectangle subtracts 0.9 to get a factor of 1.1, so the sprite becomes 110 wide.
			default: percent = 0.7f; break;
		}

		// 크기를 구한다
		float size = (mSpriteRect.width / (float)mRuneSprite.width) - percent;

		// 크기를 설정한다
		mRuneSprite.width = (int)(mRuneSprite.width * size);
		// Height is scaled by the same factor as width, which keeps the sprite's aspect ratio. The
		// int cast truncates the result, so a height of 37 times 1.1 (40.7) becomes 40.
		mRuneSprite.height = (int)(mRuneSprite.height * size);
	}
	#endregion

	#region [Rune Ability Function]
	/// <summary>
	/// 이술 룬 이펙트 텍스트를 세팅한다
	/// </summary>
	private void RuneAbilityTextSetting()
	{
		// The outer switch picks the text template by rune type, and the inner switch picks the
		// arguments by ability type. An ability type that does not match any inner case leaves the
		// label untouched, so the text from an earlier Setting call stays on screen.
		switch (mRuneItem.eRuneType)
		{
			//혜성검
			case HDDefine.RuneType.Triangle:
				{
					// Triangle abilities come in pairs that share one text. The 4 and 6 variants
					// pass the literals 4 and 6 as format arguments {0} and {1}, and the rune's
					// ability value as {2}.
					switch (mRuneItem.eRuneAbilityType)
					{
						case HDDefine.RuneAbilityType.Triangle_4AttackUp:
						case HDDefine.RuneAbilityType.Triangle_6AttackUp:
							{
								// The two literal numbers are written straight into the call, so
								// the template text must use {0} and {1} for them and {2} for the
								// value.
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_TriangleText"),
									4, 6, mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						// The 5 and 7 variants use the same template with 5 and 7 as the first two
						// arguments.
						case HDDefine.RuneAbilityType.Triangle_5AttackUp:
						case HDDefine.RuneAbilityType.Triangle_7AttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_TriangleText"),
									5, 7, mRuneItem.sRuneAbilityValue.Value));
								break;
							}
					}
					// This break leaves the outer switch. Without it the Triangle case would fall
					// into the Rectangle case, which C# does not allow.
					break;
				}

			//뇌격권
			case HDDefine.RuneType.Rectangle:
				{
					// Rectangle abilities differ only by element. Each case passes the localized
					// element name as {0} and the ability value as {1} into one shared template.
					switch (mRuneItem.eRuneAbilityType)
					{
						// The element name is fetched from the text manager per case, so it
						// follows the current language just like the template does.
						case HDDefine.RuneAbilityType.Rectangle_FireAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Rectangle_WaterAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Rectangle_ThunderAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Rectangle_EarthAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Rectangle_LightAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Rectangle_DarkAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						// The element key is passed exactly as spelled here, so it must match the
						// key in the text table.
						case HDDefine.RuneAbilityType.Rectangle_NeurtalAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}
					}
					break;
				}

			//시우개
			case HDDefine.RuneType.Pentagon:
				{
					// Pentagon follows the same paired pattern as Triangle: a 4/6 pair and a 5/7
					// pair, with the ability value as {2}.
					switch (mRuneItem.eRuneAbilityType)
					{
						case HDDefine.RuneAbilityType.Pentagon_4CriticalUp:
						case HDDefine.RuneAbilityType.Pentagon_6CriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_PentagonText"),
									4, 6, mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						// As with Triangle, the 5 and 7 variants share one call and pass 5 and 7
						// as the first two arguments.
						case HDDefine.RuneAbilityType.Pentagon_5CriticalUp:
						case HDDefine.RuneAbilityType.Pentagon_7CriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_PentagonText"),
									5, 7, mRuneItem.sRuneAbilityValue.Value));
								break;
							}
					}
					break;
				}

			//폭격권
			case HDDefine.RuneType.Hexagon:
				{
					// Hexagon follows the same per-element pattern as Rectangle: the element name
					// goes in {0} and the value in {1}, using the Hexagon template.
					switch (mRuneItem.eRuneAbilityType)
					{
						case HDDefine.RuneAbilityType.Hexagon_FireCriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Hexagon_WaterCriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Hexagon_ThunderCriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Hexagon_EarthCriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Hexagon_LightCriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Hexagon_DarkCriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Hexagon_NeurtalCriticalUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}
					}
					break;
				}

			//강화권
			case HDDefine.RuneType.Circle:
				{
					// Circle repeats the paired pattern with its own template: 4/6 and 5/7
					// literals followed by the ability value.
					switch (mRuneItem.eRuneAbilityType)
					{
						case HDDefine.RuneAbilityType.Circle_4MaxAttackUp:
						case HDDefine.RuneAbilityType.Circle_6MaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_CircleText"),
									4, 6, mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Circle_5MaxAttackUp:
						case HDDefine.RuneAbilityType.Circle_7MaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_CircleText"),
									5, 7, mRuneItem.sRuneAbilityValue.Value));
								break;
							}
					}
					break;
				}

			//장풍권
			case HDDefine.RuneType.Star:
				{
					// Star repeats the per-element pattern with its own template and the same
					// seven element keys used for Rectangle and Hexagon.
					switch (mRuneItem.eRuneAbilityType)
					{
						case HDDefine.RuneAbilityType.Star_FireMaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Star_WaterMaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Star_ThunderMaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Star_EarthMaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Star_LightMaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Star_DarkMaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}

						case HDDefine.RuneAbilityType.Star_NeurtalMaxAttackUp:
							{
								mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"),
									HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
								break;
							}
					}
					// A rune type not listed in this switch, such as one added later, sets no text
					// at all, so the ability label keeps whatever text it had before.
					break;
				}
		}
	}
	#endregion
}
