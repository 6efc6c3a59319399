/*
 * Base behaviour for NGUI-tweened popups: Unity lifecycle messages are forwarded to virtual hooks
 * that subclasses override, and this class runs the open and close animations. Opening is a
 * handshake. Once outside code sets m_bSettingComplete, LateUpdate plays the tweens forward once,
 * and OpenCeremony waits out their duration before clearing PopupManager's
 * PopupUseTouchImpossible. Closing plays the same tweens in reverse and waits AnimationPlayTime in
 * unscaled time. It then either hands the popup to PopupManager.DeletePopup or only raises a flag.
 * ePopupAniType selects the tweens for every step, so it and PopupAnimationTypeSetting must agree
 * before the popup opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DormeBex
{
public class PopupBase : MonoBehaviour
{
	/// <summary>
	/// Signature for DeleteDelegate, which only AndroidBackKeyPopup invokes, before the closing
	/// animation starts.
	/// </summary>
	public delegate void CloseDelegate();
	/// <summary>
	/// Signature for OpenAfterDelegate; OpenCeremony calls it only for Scale2, after the scale
	/// tween's duration has elapsed.
	/// </summary>
	public delegate void OpenDelegate();


	/// <summary>
	/// Chooses the tweens that AnimationPlay, AnimationPlayTime and OpenCeremony use; Awake sets
	/// UpDown before InitializePopup so a subclass can override it there.
	/// </summary>
	public HDDefine.PopupAnimationType		ePopupAniType;			// 팝업창의 애니메이션 타입
	/// <summary>
	/// Subclasses compare this with PopupManager's topmost popup type to decide whether to refresh.
	/// </summary>
	public HDDefine.PopupType						ePopupType;					// 팝업창의 종류

	public TweenPosition  m_TweenPosition;                  // 팝업의 기본 Tween
	public TweenRotation  m_TweenRotation;      
	public TweenScale     m_TweenScale;
	public TweenAlpha    m_TweenAlpha;

	public UIPanel				m_Panel;
	public GameObject			m_MeObject;						// 팝업의 오브젝트
	public GameObject			BackgroundObject;			// 배경 오브젝트
	public UISprite				BackgroundSprite;
	public TweenAlpha    		m_BackTweenAlpha;
	public UIWidget             MainBackgroundSprite;

	public GameObject[]		ActiveObjects;
	
	/// <summary>
	/// With m_bSettingComplete this forms the open handshake read in LateUpdate; DeletePossible
	/// clears both so the same instance can open again.
	/// </summary>
	public bool           m_bShowInit;            // 초기화 되었는지 여부
	public bool           m_bSettingComplete;     // 세팅 완료 여부
	/// <summary>
	/// Set true at the end of DeletePossible and DeleteAfterPopup, once the closing animation's
	/// wait is over.
	/// </summary>
	public bool			  m_bDeletePossibleFlag;  // 삭제 가능 여부 체크 플래그
	/// <summary>
	/// Set true only by KeepAfterPopup, after the closing animation time has passed.
	/// </summary>
	public bool			  m_bKeepCompleteFlag;
	
	public OpenDelegate 	      OpenAfterDelegate;			// 팝업 열린 후 딜리게이트

  public int            PopupCreateNumber;      // 또 다른 팝업 호출 방지 넘버
	/// <summary>
	/// Set by ClosePopup and cleared by OnEnable, so it is true only between a close request and
	/// the next activation.
	/// </summary>
	public bool						mCloseFlag;							// 팝업 닫힘 여부
	public bool						mUnique;				// 카운트 되는 팝업 여부 판별 , 리니어 패스에 씀
	public bool          mSizeFixInit;

	public CloseDelegate DeleteDelegate;

  /********************************************************/
  /*              팝업 최초 호출 시 함수                   */
  /********************************************************/
	protected virtual void UpdatePopup() { }
	protected virtual void LateUpdatePopup() { }
  protected virtual void InitializePopup() { }
  protected virtual void EnablePopup() { }
	protected virtual void DisablePopup() { }
	protected virtual void StartPopup() { }
	protected virtual void CreateInit() { }

  void Awake()
	{
		// The default must come before InitializePopup; otherwise it would overwrite a type that a
		// subclass chooses there.
		ePopupAniType = HDDefine.PopupAnimationType.UpDown;

    // 팝업의 정보 초기화
    InitializePopup();

		mSizeFixInit = false;

		// Every entry is hidden at creation, so each one must be assigned; an empty array just
		// skips the loop.
		for(int i=0; i<ActiveObjects.Length; i++)
		{
			ActiveObjects[i].SetActive(false);
		}
	}

  protected void Start()
	{
		StartPopup();
	}

	protected void LateUpdate()
	{
		// Runs once per showing: after outside code sets m_bSettingComplete, the forward tween
		// starts, and m_bShowInit stops it from restarting on later frames.
		if(!m_bShowInit && m_bSettingComplete)
		{
			AnimationPlay(true);
			m_bShowInit = true;
			StartCoroutine(OpenCeremony());
		}
		LateUpdatePopup();
	}

  protected void Update()
	{
		UpdatePopup();
	}

	// 팝업을 다시 활성화 시킬 때 호출
	void OnEnable()
	{
		// Clears any close request left by ClosePopup before the subclass hook runs.
		mCloseFlag = false;
		EnablePopup();
	}

	// 팝업이 비활성화 될 때 호출
	void OnDisable()
	{
		DisablePopup();
	}

	public	void SetAppearAnimationType(HDDefine.PopupAnimationType	type)
	{
		ePopupAniType = type;
	}

  /****************************************************/
	/*                 팝업 닫기 관련 함수              */
	/****************************************************/

	/// <summary>
	/// 팝업을 애니메이션하며 닫는다.
	/// </summary>
	public void ClosePopup()
	{
		HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.BackButtonClick, 1f);

		mCloseFlag = true;
		AnimationPlay(false);
    // The touch block goes up before the wait so input is held during the reverse tween;
    // DeletePossible lowers it after the popup is deleted.
    DataManager.instance.TouchBlock(true, false);
		StartCoroutine(DeletePossible());
	}

	/// <summary>
	/// 뒤로 가기 키로 팝업을 닫는다.
	/// </summary>
	public void AndroidBackKeyPopup()
	{
		// Unlike ClosePopup, this path plays no sound, leaves mCloseFlag unset and raises no touch
		// block, but it still ends in DeletePossible.
		if( DeleteDelegate != null )
		{
			DeleteDelegate();
		}
		AnimationPlay(false);
		StartCoroutine(DeletePossible());
	}

	/// <summary>
	/// 팝업을 닫을 수 있게 해준다. false 입력 시 팝업을 닫을 수 없게 해준다.
	/// </summary>
	/// <param name="isDelete">If set to <c>true</c> is delete.</param>
	public void KeepAndDeletePopup(bool isDelete = true)
	{
		// Neither branch calls PopupManager.DeletePopup or changes the touch block; the outcome
		// shows only in m_bDeletePossibleFlag or m_bKeepCompleteFlag.
		AnimationPlay(false);
		if(isDelete)
		{
			StartCoroutine(DeleteAfterPopup());
		}
		else
		{
			StartCoroutine(KeepAfterPopup());
		}
	}

  /****************************************************/
	/*                  코루틴 실행용 함수              */
	/****************************************************/

	// 팝업창을 삭제할 수 있음
	IEnumerator DeletePossible()
	{
		// The background animation starts before the wait, so it runs alongside the popup's
		// reverse tween.
		PopupManager.instance.DeleteBackgroundAnimation();

    // 팝업 닫는 애니메이션 대기
		float time = 0.0f;
		// The wait adds the unscaled frame time each rendered frame, so it follows real time like
		// the tween, whatever the frame rate.
		while(time < AnimationPlayTime())
		{
			time += Time.unscaledDeltaTime;
			yield return null;
		}

	  m_bDeletePossibleFlag = true;
		
		// Clearing the handshake flags lets this instance replay its opening when
		// m_bSettingComplete is set again.
		m_bSettingComplete    = false;
		m_bShowInit           = false;
		
		// 팝업창 삭제
		PopupManager.instance.DeletePopup(this);
    DataManager.instance.TouchBlock(false, false);
	}

	/// <summary>
	/// Same wait as DeletePossible, but it ends by setting m_bDeletePossibleFlag only.
	/// </summary>
	IEnumerator DeleteAfterPopup()
	{
		// 팝업 닫는 애니메이션 대기
		float time = 0.0f;
		while(time < AnimationPlayTime())
		{
			time += Time.unscaledDeltaTime;
			yield return null;
		}
		
		m_bDeletePossibleFlag = true;
	}
	
	IEnumerator KeepAfterPopup()
	{
		// 팝업 닫는 애니메이션 대기
		float time = 0.0f;
		while(time < AnimationPlayTime())
		{
			time += Time.unscaledDeltaTime;
			yield return null;
		}

		m_bKeepCompleteFlag = true;
	}

	IEnumerator OpenCeremony()
	{
		// Only the wait length differs by type; a type with no case skips the wait and clears the
		// touch lock at once.
		float	time  = 0.0f;

		switch(ePopupAniType)
		{
		case HDDefine.PopupAnimationType.UpDown:
			while(time < m_TweenPosition.duration)
			{
				time += Time.unscaledDeltaTime;
				yield return null;
			}
			break;
		case HDDefine.PopupAnimationType.DownUp:
			while(time < m_TweenPosition.duration)
			{
				time += Time.unscaledDeltaTime;
				yield return null;
			}
			break;
		case HDDefine.PopupAnimationType.Scale1:
			while(time < m_TweenScale.duration)
			{
				time += Time.unscaledDeltaTime;
				yield return null;
			}
			break;
		case HDDefine.PopupAnimationType.Scale2:
			while(time < m_TweenScale.duration)
			{
				time += Time.unscaledDeltaTime;
				yield return null;
			}
			// Only Scale2 fires OpenAfterDelegate; the other types finish without calling it.
			if(OpenAfterDelegate != null)
			{
				OpenAfterDelegate();
			}
			break;
		case HDDefine.PopupAnimationType.Left:
			while(time < m_TweenPosition.duration)
			{
				time += Time.unscaledDeltaTime;
				yield return null;
			}
			break;
		}
		// Clearing the lock last keeps input blocked until the opening tween has fully played.
		PopupManager.instance.PopupUseTouchImpossible = false;
	}

	// 해당 팝업의 애니메이션이 진행되는 시간 (delay 포함)
	float	AnimationPlayTime()
	{
		// Close waits use this value, and the Scale types add 0.1 s: Scale2 at 0.22 s waits 0.32
		// s. An unlisted type returns 0, so the wait loops finish without yielding.
		switch(ePopupAniType)
		{
		case HDDefine.PopupAnimationType.UpDown:
			return m_TweenPosition.duration;
		case HDDefine.PopupAnimationType.DownUp:
			return m_TweenPosition.duration;
		case HDDefine.PopupAnimationType.Scale1:
			return m_TweenScale.duration + 0.1f;
		case HDDefine.PopupAnimationType.Scale2:
			return m_TweenScale.duration + 0.1f;
		case HDDefine.PopupAnimationType.Left:
			return	m_TweenPosition.duration;
		}

		return 0.0f;
	}

  /************************************************/
	/*         팝업 애니메이션 조작 함수            */
	/************************************************/

	void	AnimationPlay(bool forward)
	{
		// For closing, ResetToBeginning after Play(false) restarts the reversed tween from its
		// beginning, so the full reverse run plays wherever the tween stood.
		switch(ePopupAniType)
		{
		case HDDefine.PopupAnimationType.UpDown:
			m_TweenPosition.Play(forward);
			if(forward == false)
			{
				m_TweenPosition.ResetToBeginning();
			}
			break;
		case HDDefine.PopupAnimationType.DownUp:
			m_TweenPosition.Play(forward);
			if(forward == false)
			{
				m_TweenPosition.ResetToBeginning();
			}
			break;
		case HDDefine.PopupAnimationType.Scale1:
			m_TweenScale.Play(forward);
			if(forward == false)
			{
				m_TweenScale.ResetToBeginning();
			}
			break;
		case HDDefine.PopupAnimationType.Scale2:
			m_TweenScale.Play(forward);
			m_TweenAlpha.Play(forward);
			// Scale2 also fades the main background, and the backdrop only when one is wired;
			// m_TweenAlpha has no null check, so it must be set.
			if(m_BackTweenAlpha != null)
			{
				m_BackTweenAlpha.Play(forward);
			}
			if(forward == false)
			{
				m_TweenScale.ResetToBeginning();
				m_TweenAlpha.ResetToBeginning();
				if(m_BackTweenAlpha != null)
				{
					m_BackTweenAlpha.ResetToBeginning();
				}
			}
			break;
		case HDDefine.PopupAnimationType.Left:
			m_TweenPosition.Play(forward);
			if(forward == false)
			{
				m_TweenPosition.ResetToBeginning();
			}
			break;
		}
	}

	public	void	PopupAnimationTypeSetting()
	{
		// Call this after choosing the type and before m_bSettingComplete is set, because
		// AnimationPlay plays these values. Each case offsets the transform and gives the tween an
		// offset of equal size the other way: Left starts at x 720 with a tween from 0 to -720.
		switch(ePopupAniType)
		{
		case HDDefine.PopupAnimationType.UpDown:
			transform.localPosition 		= new Vector3(0, 800f, 0);
			m_TweenPosition.from        = new Vector3(0, 0, 0);
			m_TweenPosition.to   				= new Vector3(0, -800, 0);
			m_TweenPosition.duration		= 0.3f;
			break;
		case HDDefine.PopupAnimationType.DownUp:
			transform.localPosition 		= new Vector3(0, -800f, 0);
			m_TweenPosition.from        = new Vector3(0, 0, 0);
			m_TweenPosition.to   				= new Vector3(0, 800, 0);
			// DownUp sets no duration, so the tween keeps the duration it already had.
			break;
		case HDDefine.PopupAnimationType.Scale1:
			transform.localPosition 	= new Vector3(0, 0, 0);
			m_TweenScale.from      		= new Vector3(0, 0, 0);
			m_TweenScale.to        		= new Vector3(1, 1, 0);
			m_TweenScale.duration			= 0.3f;
			break;
		case HDDefine.PopupAnimationType.Scale2:
			transform.localPosition 	= new Vector3(0, 0, 0);
			// Scale2 grows from 90% to full size while fading in over 0.22 s; the backdrop fades
			// only to half opacity.
			m_TweenScale.from      		= new Vector3(0.9f, 0.9f, 0.9f);
			m_TweenScale.to        		= new Vector3(1, 1, 1);
			m_TweenScale.duration			= 0.22f;
			m_TweenAlpha.from					= 0f;
			m_TweenAlpha.to						= 1f;
			m_TweenAlpha.duration			= 0.22f;
			if(m_BackTweenAlpha != null)
			{
				m_BackTweenAlpha.from				= 0f;
				m_BackTweenAlpha.to					= 0.5f;
				m_BackTweenAlpha.duration		= 0.22f;
			}			
			break;
		case HDDefine.PopupAnimationType.Left:
			transform.localPosition 	= new Vector3(720, 0, 0);
			m_TweenPosition.from      = new Vector3(0, 0, 0);
			m_TweenPosition.to        = new Vector3(-720, 0, 0);
			m_TweenPosition.duration	= 0.3f;
			break;
		}
	}

	public	void	CreateInitialize()
	{
    // Public entry to the CreateInit hook, which Awake does not call.
    CreateInit();
	}
}
}
