/*
 * Drives two independent state machines from Update. eLoadState switches scenes: it shows
 * SceneLoadingObject, keeps the target scene object active until its SceneBase reports mInitFlag,
 * then hides the loading object. eMoveDungeonState runs the ChangeView transition: two panels
 * slide in, mLoadDelegate runs while they cover the screen, then they slide out and
 * mFinishedDelegate runs. Both machines read the shared moveTime timer. SceneChange writes the
 * chosen scene into DataManager.mSceneState, which the loading branch reads.
 */
using UnityEngine;
using System.Collections;
using HDSound;
using System;

public class HDSceneManager : MonoBehaviour {

    public delegate void CallbackDelegate();

    private static HDSceneManager _instance;
    public static HDSceneManager instance
    {
        get
        {
            if (_instance == null)
            {

                // Reuses a scene instance when one exists. Otherwise a persistent object is
                // created with a bare component.
                _instance = (HDSceneManager)FindObjectOfType(typeof(HDSceneManager));
				 
                if (_instance == null)
                {
                    GameObject HDSound = new GameObject("HDSceneManager");
                    DontDestroyOnLoad(HDSound);
                    _instance = HDSound.AddComponent<HDSceneManager>();
                }
					
            }
				
            return _instance;
        }
    }

    public GameMain GameScene;
    public TitleScript TitleScene;
    public GameObject LoadScene;
    /// <summary>
    /// Indexed by (int)DM.mSceneState, so the array order must follow the SceneType values.
    /// </summary>
    public SceneBase[] SceneBases;
    public UISprite[] LoadingBackgrounds;
    private DataManager DM;
    private HDDefine.LoadingState eLoadState;
    private HDDefine.LoadingState eMoveDungeonState;
    
    public GameObject TouchBlockingObject;
    public GameObject SceneLoadingObject;
    public GameObject LoadingParentObject;
    /// <summary>
    /// Index 0 is the panel that enters from the left (negative x), and index 1 is the panel that
    /// enters from the right.
    /// </summary>
    public TweenPosition[] LoadingTweenPos;

    // 로딩이 다 뜨고 할 델리게이트
    public CallbackDelegate mLoadDelegate;
    // 끝내고 넘긴다.
    public CallbackDelegate mFinishedDelegate;

    /// <summary>
    /// Grows every frame, even when idle. Each timed step of eMoveDungeonState resets it, so each
    /// wait is measured from the previous step.
    /// </summary>
    float moveTime = 0;
    public GameObject IndicatorBackground;

    void Awake()
    {
        // DM must be set before SceneChange, because SceneChange writes DM.mSceneState.
        DM = DataManager.instance;

        // 일단 Title로 세팅
        SceneChange(HDDefine.SceneType.Title, false);
    }

    void Start () 
    {
        // Parks the panels off screen: panel 0 one width to the left, panel 1 one width plus one
        // to the right.
        LoadingTweenPos[0].from = new Vector3(-LoadingTweenPos[0].gameObject.GetComponent<UISprite>().width, 0, 0);
        LoadingTweenPos[1].from = new Vector3(LoadingTweenPos[1].gameObject.GetComponent<UISprite>().width + 1, 0, 0);
	}
	
	// Update is called once per frame
	void Update () 
    {
        switch (eLoadState)
        {
            // This state lasts a single frame: it shows the loading object and moves straight to
            // Loading.
            case HDDefine.LoadingState.LoadScreenFadeIn:
                SceneLoadingObject.SetActive(true);
                // 화면을 Fade In 한 뒤 로딩 상태로
                eLoadState = HDDefine.LoadingState.Loading;
                break;
            case HDDefine.LoadingState.Loading:

                switch (DM.mSceneState)
                {
                    case HDDefine.SceneType.Title:
                        TitleScene.gameObject.SetActive(true);
                        break;
                    case HDDefine.SceneType.Game:
                        TitleScene.gameObject.SetActive(false);
                        GameScene.gameObject.SetActive(true);
                        break;
                }

                // Loading repeats the activation every frame until the target scene's mInitFlag is
                // set. FadeOut then hides the loading object each frame until SceneChange starts
                // another load.
                if (SceneBases[(int)DM.mSceneState].mInitFlag)
                {
                    eLoadState = HDDefine.LoadingState.LoadScreenFadeOut;
                }
			break;

			case HDDefine.LoadingState.LoadScreenFadeOut:
			SceneLoadingObject.SetActive(false);
			break;

            case HDDefine.LoadingState.Complete:
                break;
        }

        moveTime += Time.deltaTime;
        switch (eMoveDungeonState)
        {
            case HDDefine.LoadingState.LoadScreenFadeIn:
                // Timeline from ChangeView: mLoadDelegate runs at 0.6 s, the slide-out starts at
                // 1.2 s, and mFinishedDelegate runs at 1.7 s or later.
                if (moveTime >= 0.6f)
                {
                    eMoveDungeonState = HDDefine.LoadingState.Loading;
                    moveTime = 0;
                    if (mLoadDelegate != null)
                    {
                        mLoadDelegate();
                    }
                }
                break;
            case HDDefine.LoadingState.Loading:
                if (moveTime >= 0.6f)
                {
                    eMoveDungeonState = HDDefine.LoadingState.LoadScreenFadeOut;
                    moveTime = 0;
                }
                break;
            case HDDefine.LoadingState.LoadScreenFadeOut:
                // Uses the same from and to values as ChangeView and plays the tweens backward, so
                // the panels return off screen. This state runs once and then moves to Complete.
                LoadingTweenPos[0].from = new Vector3(-LoadingTweenPos[0].gameObject.GetComponent<UISprite>().width * 2, 0, 0);
                LoadingTweenPos[0].to = new Vector3(-LoadingTweenPos[0].gameObject.GetComponent<UISprite>().width, 0, 0);
                LoadingTweenPos[1].from = new Vector3(LoadingTweenPos[1].gameObject.GetComponent<UISprite>().width + 1, 0, 0);
                LoadingTweenPos[0].Play(false);
                LoadingTweenPos[1].Play(false);
                moveTime = 0;
                eMoveDungeonState = HDDefine.LoadingState.Complete;
                SoundManager.instance.SoundPlay(eSound.Door);
                break;
            case HDDefine.LoadingState.Complete:
                // The delegate is copied and cleared before it is invoked, so a ChangeView call
                // made inside the callback keeps its new delegates. If no delegate is set, the
                // state stays Complete.
                if (moveTime >= 0.5f && mFinishedDelegate != null)
                    {
                        CallbackDelegate finished = mFinishedDelegate;
                        mFinishedDelegate = null;
                        moveTime = 0;
                        eMoveDungeonState = HDDefine.LoadingState.None;
                        finished();
                    }
                    break;
        }
    }

    /// <summary>
    /// 씬바꿀때 쓰는 함수
    /// </summary>
    /// <param name="type">변경하고 싶은 Scene Type</param>
    /// <param name="loadingFlag">씬로딩 중복시</param>
    public void SceneChange(HDDefine.SceneType type, bool loadingFlag = false)
    {
        // With loadingFlag true, activation is left to Update's loading sequence. With false, the
        // scene objects switch immediately. Neither path deactivates GameScene when Title is
        // chosen.
        DM.mSceneState = type;
        if (loadingFlag)
        {
            eLoadState = HDDefine.LoadingState.LoadScreenFadeIn;
        }
        else
        {
            switch (DM.mSceneState)
            {
                case HDDefine.SceneType.Title:
                    TitleScene.gameObject.SetActive(true);
                    break;
                case HDDefine.SceneType.Game:
                    TitleScene.gameObject.SetActive(false);
                    GameScene.gameObject.SetActive(true);
                    break;
            }
        }
    }

    IEnumerator FadeOutLoadingPage()
    {
        // Waits one second, then resets the start offsets and plays both tweens backward.
        yield return new WaitForSeconds(1.0f);

        LoadingTweenPos[0].from = new Vector3(-LoadingTweenPos[0].gameObject.GetComponent<UISprite>().width, 0, 0);
        LoadingTweenPos[1].from = new Vector3(LoadingTweenPos[1].gameObject.GetComponent<UISprite>().width + 1, 0, 0);

        LoadingTweenPos[0].Play(false);
        LoadingTweenPos[1].Play(false);
    }

    /// <summary>
    /// 로딩 배경 정해주는 함수
    /// </summary>
    public void loadingWallSetting(int select)
    {
        // Values 0, 1 and 2 set both panels to the same sprite. Any other value leaves the current
        // sprites unchanged.
        switch(select)
        {
            case 0:
                LoadingBackgrounds[0].spriteName = "loading_dungeon";
                LoadingBackgrounds[1].spriteName = "loading_dungeon";
                break;
            case 1:
                LoadingBackgrounds[0].spriteName = "loading_town";
                LoadingBackgrounds[1].spriteName = "loading_town";
                break;
            case 2:
                LoadingBackgrounds[0].spriteName = "loading_world";
                LoadingBackgrounds[1].spriteName = "loading_world";
                break;
        }
    }

    /// <summary>
    /// Fadein Out->의 형식으로 플레이
    /// 로딩이 다 뜨면 LoadDelegate가, 끝난후(화면이 사라진뒤) FinishedDelegate가
    /// </summary>
    /// <param name="loadMethod"></param>
    /// <param name="finishedMethod"></param>
    public void ChangeView(CallbackDelegate loadMethod = null, CallbackDelegate finishedMethod = null)
    {
        // Replaces any delegates still pending, so a second call before completion drops the
        // earlier callbacks.
        mLoadDelegate = loadMethod;
        mFinishedDelegate = finishedMethod;


        // 팝업으로 로딩창을 뜸   
        LoadingTweenPos[0].from = new Vector3(-LoadingTweenPos[0].gameObject.GetComponent<UISprite>().width*2, 0, 0);
        LoadingTweenPos[0].to = new Vector3(-LoadingTweenPos[0].gameObject.GetComponent<UISprite>().width, 0, 0);
        LoadingTweenPos[1].from = new Vector3(LoadingTweenPos[1].gameObject.GetComponent<UISprite>().width + 1, 0, 0);

        LoadingTweenPos[0].Play(true);
        LoadingTweenPos[1].Play(true);
        LoadingParentObject.SetActive(true);

        // Reset here so the 0.6 s wait before mLoadDelegate starts from this call.
        moveTime = 0;
        // 일단 로딩 후 델리게이트 펑션 실행 후 켜짐
        eMoveDungeonState = HDDefine.LoadingState.LoadScreenFadeIn;

        SoundManager.instance.StopBGM();
        SoundManager.instance.SoundPlay(eSound.Door);
    }
 }
