/*
 * Runs the title scene's sign-in sequence as a per-frame state machine, then shows the start
 * button when the server lets the player in. Initialize starts native and social requests whose
 * callbacks set flags on DataManager.instance, then sets mVerificationState to UserToken. Process
 * polls that state each frame: it registers the push token, builds the sign URL and sends it, and
 * reacts to the states that the two server callbacks set. serverLoginCallback reads the JSON
 * result code and updates the shared DataManager fields, saves the data file, and either enables
 * TitleButton or opens a SelectPopup. The popup callbacks close the popup and, for network errors,
 * move the state back to an earlier step so the request is retried.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using HDTextLanguage;

/// <summary>
/// Scene controller for the title screen; SceneBase calls the overridden Initialize, Process and
/// other hooks below.
/// </summary>
public class TitleScript : SceneBase
{
    [SerializeField]
    public UIWidget ScreenRect;
    [SerializeField]
    public GameObject ScreenCheckObject;
    [SerializeField]
    public GameObject ButtonSprite;
    [SerializeField]
    public GameObject ButtonCollider;
    [SerializeField]
    public Transform TitleParent;
    [SerializeField]
    public GameObject TitlePrefabObject;
    /// <summary>
    /// Destroyed in DisableProcess when it is not null.
    /// </summary>
    private GameObject TitleObject;

    /// <summary>
    /// Makes Process call PopupSetting once, on its first frame, rather than in Initialize.
    /// </summary>
    private bool popupInit = false;

    public GameObject TitleButton;
    public GameObject LoadingLabel;
    public UISprite[] TitleSprites;
    public GameObject SwordSpriteObject;

    public UI2DSprite titleUi2dSprite;

    /// <summary>
    /// Current step of the sign-in sequence; only Process, the two server callbacks and
    /// NetworkErrorPopupCallback change it.
    /// </summary>
    private HDDefine.VerificationState mVerificationState;
    /// <summary>
    /// Seconds left before the UserToken step stops waiting for the native and social flags; it is
    /// set to 10 in Initialize and is not reset, so a retry after a timeout sends the request again
    /// on the next frame.
    /// </summary>
    private float waitTime;
    /// <summary>
    /// Counts VocPopups opened by BlockYes so that only one is created for the life of this object.
    /// </summary>
    private int vocCount = 0;
    #region Abstract Method

    /// <summary>
    /// Starts the asynchronous lookups first, loads local data, lays out the title visuals, and
    /// sets the state to UserToken last, so Process begins polling only after everything it reads
    /// exists.
    /// </summary>
    protected override void Initialize()
    {
        Application.targetFrameRate = 60;

        mVerificationState = HDDefine.VerificationState.None;
        // The callback sets mCountryCode and then mCountryCodeFlag; the UserToken step waits on
        // the flag.
        HDNative.GetCountry((string locale) =>
        {
            DataManager.instance.mCountryCode = locale;
            DataManager.instance.mCountryCodeFlag = true;
        });
        // Stores the push token and raises mGCMInitFlag, the second flag the UserToken step waits
        // on.
        HDNative.GetPushToken((string token) =>
        {
            DataManager.instance.mToken = token;
            DataManager.instance.mGCMInitFlag = true;
        });

        // LocalDataInitialize runs before ReadDataFile in this order; ReadDataFile is called with
        // false and a null callback.
        DataManager.instance.LocalDataInitialize();
        DataManager.instance.ReadDataFile(false,null);

        // Records the size of the ScreenRect widget, which is then used to stretch titleUi2dSprite
        // over the whole screen.
        DataManager.instance.ScreenSize = new Vector2(ScreenRect.width, ScreenRect.height);
        ScreenCheckObject.SetActive(false);

        titleUi2dSprite.depth = 1;
        titleUi2dSprite.width = (int)DataManager.instance.ScreenSize.x;
        titleUi2dSprite.height = (int)DataManager.instance.ScreenSize.y;
        titleUi2dSprite.gameObject.SetActive(true);

        // Loads the aura prefab from Resources and parents it to TitleParent; the local position
        // of (0, -180, -5) set next replaces the world position given here.
        GameObject instantiateChild = Instantiate(Resources.Load("Prefab/Object/SwordGloryAura"), new Vector3(0, 0, 800), this.transform.rotation) as GameObject;

        instantiateChild.transform.parent = TitleParent;
        instantiateChild.transform.localPosition = new Vector3(0.0f, -180, -5.0f);
        instantiateChild.transform.localScale = Vector2.one;

        SwordSpriteObject.transform.localPosition = Vector3.zero;
        SwordSpriteObject.transform.localScale = Vector2.one;
        TitleButton.GetComponent<UIWidget>().depth = 2;
        TitleButton.SetActive(false);
        // Replaces the inspector value with a scene lookup by name, so an active object named
        // "LoadingLabel" must exist or the next line throws.
        LoadingLabel = GameObject.Find("LoadingLabel");
        LoadingLabel.GetComponent<UILabel>().depth = 2;
        LoadingLabel.SetActive(false);


        // Hides every title sprite, then the switch shows one by country code, so TitleSprites
        // needs at least four entries.
        for (int i = 0; i < TitleSprites.Length; ++i)
        {
            TitleSprites[i].gameObject.SetActive(false);
        }
        // KR shows index 0, TW and CN share index 1, JP shows index 2, and any other code shows
        // index 3.
        switch (DataManager.instance.m_eCountryCode)
        {
            case HDDefine.HDCountryCode.KR:
                TitleSprites[0].gameObject.SetActive(true);
                break;
            case HDDefine.HDCountryCode.TW:
            case HDDefine.HDCountryCode.CN:
                TitleSprites[1].gameObject.SetActive(true);
                break;
            case HDDefine.HDCountryCode.JP:
                TitleSprites[2].gameObject.SetActive(true);
                break;
            default:
                TitleSprites[3].gameObject.SetActive(true);
                break;
        }

        HDSocial.SocialManager.instance.Login(HDDefine.SocialType.GooglePlay);

        // Gives the UserToken step up to 10 seconds of frame time to collect the country, push
        // token and social login flags.
        waitTime = 10;
        HDSound.SoundManager.instance.Initialize();
        HDSound.SoundManager.instance.PlayBGM(HDSound.eSound.TitleBGM, 1.0f);

        mVerificationState = HDDefine.VerificationState.UserToken;

        // 해킹 방지
        Model.HDAppCheck.Init();
    }

    /// <summary>
    /// Called each frame; handles the Android back key, then runs the action for the current
    /// verification state.
    /// </summary>
    protected override void Process()
    {
        if (popupInit == false) {
            DormeBex.PopupManager.instance.PopupSetting();
            popupInit = true;
        }

        // The Escape key is handled only on Android; if any block, rebirth, tutorial or abusing
        // flag applies, the press is ignored for this frame and the state machine step is skipped.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            if (DormeBex.PopupManager.instance.mBlockFlag == true || DataManager.instance.mTouchBlockFlag == true || DataManager.instance.mRebirthingFlag == true || DataManager.instance.mTutorialCompleteFlag == false ||
                TutorialManager.instance.mTutorialFlag == true || DataManager.instance.IsAbusingUser)
            {
                return;
            }
            else
            {
                DormeBex.PopupManager.instance.AndroidBackKeyPopupCheck();
            }
        }

        // States that are not listed, such as RegistUUID and Signing, do nothing here while a
        // request is in flight.
        switch (mVerificationState)
        {
            case HDDefine.VerificationState.UserToken:
                
                // Proceeds when all three flags are set or when waitTime runs out. For example, at
                // 60 frames per second the 10 seconds last about 600 frames.
                waitTime -= Time.deltaTime;

                if ((DataManager.instance.mGCMInitFlag && DataManager.instance.mCountryCodeFlag && 
                     HDSocial.SocialManager.instance.m_bConnectCompleteFlag) || waitTime <= 0)
                {
                    // Moving to RegistUUID before sending keeps this branch from sending a second
                    // request on the next frame.
                    DataManager.instance.TouchBlock(true, true);
                    mVerificationState = HDDefine.VerificationState.RegistUUID;
                    LanviRex.NetworkManager.instance.Web_Request(new Web_RegistPushToken(serverRegistUUIDCallback), false);
                }
                break;
            // Creates the network error popup only if no SelectPopup is open, so polling every
            // frame does not stack copies; its callback returns the state to UserToken.
            case HDDefine.VerificationState.RegistGuidePopupWait:
                if (DormeBex.PopupManager.instance.GetPopup<SelectPopup>(HDDefine.PopupType.SelectPopup) == null)
                {
                    SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                    selectPopup.Setting(TextManager.instance.GetText("NetworkErrorTitleText"), TextManager.instance.GetText("NetworkErrorCommentText"), true, NetworkErrorPopupCallback);
                }
                break;
            // Sends the sign request with the unique ID, action count, server token, app version,
            // OS, total play time and the HDAppCheck code as query parameters.
            case HDDefine.VerificationState.SignTry:
                DataManager.instance.TouchBlock(true, true);

                string loginURL = string.Format("{0}?uuid={1}&action_count={2}&token={3}&appversion={4}&os={5}&playtime={6}&code={7}", 
                    Common.commonURL + "sign/",DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, 
                    DataManager.instance.mServerConfirmToken, Common.Version, Common.DeviceOS, DataManager.instance.sTotalPlayLongTime.Value,
                    Model.HDAppCheck.GetCode());
                LanviRex.NetworkManager.instance.DirectWeb_Request(loginURL, serverLoginCallback);

                // Switching to Signing right after sending stops Process from sending the request
                // again while waiting for serverLoginCallback.
                mVerificationState = HDDefine.VerificationState.Signing;
                break;
            case HDDefine.VerificationState.SignGuidePopupWait:
                if (DormeBex.PopupManager.instance.GetPopup<SelectPopup>(HDDefine.PopupType.SelectPopup) == null)
                {
                    SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                    selectPopup.Setting(TextManager.instance.GetText("NetworkErrorTitleText"), TextManager.instance.GetText("NetworkErrorCommentText"), true, NetworkErrorPopupCallback);
                }
                break;
        }
    }

    /// <summary>
    /// Result of the push token registration: success with a non-empty UniqueID moves on to
    /// signing, and anything else leads to the error popup state.
    /// </summary>
    void serverRegistUUIDCallback(bool result)
    {
        DataManager.instance.TouchBlock(false, false);
        if (result && !string.IsNullOrEmpty(DataManager.instance.UniqueID))
            mVerificationState = HDDefine.VerificationState.SignTry;
        else
        {
            mVerificationState = HDDefine.VerificationState.RegistGuidePopupWait;
        }
    }

    /// <summary>
    /// Handles the sign response. A success with a "result" key branches on the code, a success
    /// without it or NetworkPoor retries by going back to SignTry, and NotReachable shows the error
    /// popup. Any other netCode leaves the state at Signing.
    /// </summary>
    void serverLoginCallback(LanviRex.LanviRexCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false, false);
        switch (netCode)
        {
            case LanviRex.LanviRexCode.NetworkSuccess:
                // A response that is not valid JSON makes JsonMapper throw here before any state
                // change.
                JsonData jsonResult = JsonMapper.ToObject(strResult);
                if (jsonResult.Keys.Contains("result"))
                {
                    // The value of "result" is parsed as an integer; codes not listed in the
                    // switch leave the state at Signing with the button hidden.
                    switch (int.Parse(jsonResult["result"].ToString()))
                    {
                        // Normal entry: clears the abusing flag, counts one more action and
                        // reports it, stores the nickname, server time and any new token, saves
                        // the data, and shows the start button.
                        case 0:
                            DataManager.instance.IsAbusingUser = false;

                            DataManager.instance.sActionCount.Value++;
                            LanviRex.NetworkManager.instance.Web_Request(new Web_ActionCount(null), false);
                            // A null "nick" value is stored as "empty".
                            DataManager.instance.mNickName = jsonResult["nick"] == null ? "empty" : jsonResult["nick"].ToString();

                            HDTime.TimeInitialize(long.Parse(jsonResult["time"].ToString()));

                            // The token from this response replaces mServerConfirmToken, which the
                            // next sign URL sends back.
                            if (jsonResult.Keys.Contains("token")) 
                                DataManager.instance.mServerConfirmToken = jsonResult["token"].ToString();

                            DataManager.instance.SaveDataFile();
                            TitleButton.SetActive(true);
                            LoadingLabel.SetActive(true);

                            // Each optional feature flag is true only when its value is 1; an
                            // absent key leaves the earlier value in DataManager.
                            if (jsonResult.Keys.Contains("days3"))
                                DataManager.instance.ServerUseDays3Flag = (int.Parse(jsonResult["days3"].ToString()) == 1);

                            if (jsonResult.Keys.Contains("week"))
                                DataManager.instance.ServerUseWeekFlag = (int.Parse(jsonResult["week"].ToString()) == 1);

                            if (jsonResult.Keys.Contains("daily"))
                                DataManager.instance.ServerUseDailyFlag = (int.Parse(jsonResult["daily"].ToString()) == 1);

                            if (jsonResult.Keys.Contains("autosell"))
                                DataManager.instance.ServerUseAutoSell = (int.Parse(jsonResult["autosell"].ToString()) == 1);

                            break;
                        // Blocked user: sets IsAbusingUser, which also makes Process ignore the
                        // back key, hides the start button and opens the block popup, whose Yes
                        // opens a VocPopup.
                        case -10:
                            DataManager.instance.IsAbusingUser = true;

                            TitleButton.SetActive(false);
                            LoadingLabel.SetActive(false);

                            SelectPopup selectPopupCheck = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>( HDDefine.PopupType.SelectPopup);
                            selectPopupCheck.Setting(TextManager.instance.GetText("BlockTitleText"), TextManager.instance.GetText("BlockCommentText"),true, BlockYes);

                            break;
                        // Server error: the state is still Signing, so the popup's
                        // NetworkErrorPopupCallback closes it and sets SignTry to resend.
                        case -1:
                            TitleButton.SetActive (false);
                            LoadingLabel.SetActive (false);

                            SelectPopup selectPopupError = DormeBex.PopupManager.instance.CreatePopup<SelectPopup> (HDDefine.PopupType.SelectPopup);
                            selectPopupError.Setting (TextManager.instance.GetText ("NetworkErrorTitleText"), TextManager.instance.GetText ("NetworkErrorCommentText"), true, NetworkErrorPopupCallback);
                            break;
                        // Flagged but allowed: increments sAbusingCount, calls PushAbusing,
                        // replaces the local action count with the server's "action_count", and
                        // lets the player in behind a notice popup.
                        case -2:
                            DataManager.instance.sAbusingCount.Value++;

                            DataManager.instance.IsAbusingUser = false;

                            Model.Slack slack = new Model.Slack ();
                            slack.PushAbusing (Model.Slack.Channel.Abusing);

                            DataManager.instance.sActionCount.Value = 
                                int.Parse(jsonResult["action_count"].ToString());
                            DataManager.instance.mNickName = jsonResult ["nick"] == null ? "empty" : jsonResult ["nick"].ToString ();

                            HDTime.TimeInitialize (long.Parse (jsonResult ["time"].ToString ()));

                            DataManager.instance.SaveDataFile ();
                            TitleButton.SetActive (true);
                            LoadingLabel.SetActive (true);

                            SelectPopup selectPopupAbusing = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>( HDDefine.PopupType.SelectPopup);
                            // The warning popup opens over the visible start button; its Yes only
                            // closes the popup.
                            selectPopupAbusing.Setting(TextManager.instance.GetText("AbusingTitleText"), TextManager.instance.GetText("AbusingCommentText"),true, AbusingCheckYes,null,true);
                            if (jsonResult.Keys.Contains ("days3"))
                                DataManager.instance.ServerUseDays3Flag = (int.Parse (jsonResult ["days3"].ToString ()) == 1);

                            if (jsonResult.Keys.Contains ("week"))
                                DataManager.instance.ServerUseWeekFlag = (int.Parse (jsonResult ["week"].ToString ()) == 1);

                            if (jsonResult.Keys.Contains ("daily"))
                                DataManager.instance.ServerUseDailyFlag = (int.Parse (jsonResult ["daily"].ToString ()) == 1);

                            if (jsonResult.Keys.Contains ("autosell"))
                                DataManager.instance.ServerUseAutoSell = (int.Parse (jsonResult ["autosell"].ToString ()) == 1);
                            break;
                        // Token mismatch: shows a text popup but still lets the player in; here
                        // "time" is read only if the key is present, and no token is stored.
                        case -4:
                            DormeBex.PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
                            TitleButton.SetActive(true);
                            LoadingLabel.SetActive(true);

                            DataManager.instance.mNickName = jsonResult["nick"] == null ? "empty" : jsonResult["nick"].ToString();
                            if (jsonResult.Keys.Contains("time"))
                            {
                                HDTime.TimeInitialize(long.Parse(jsonResult["time"].ToString()));
                            }

                            DataManager.instance.SaveDataFile();
                            break;
                        // Maintenance: hides the start button, and the popup's Yes may open an
                        // external page for KR before closing.
                        case -5:
                            TitleButton.SetActive (false);
                            LoadingLabel.SetActive (false);

                            SelectPopup selectPopupEmergency = DormeBex.PopupManager.instance.CreatePopup<SelectPopup> (HDDefine.PopupType.SelectPopup);
                            selectPopupEmergency.Setting (TextManager.instance.GetText ("EmergencyCheckTitleText"), TextManager.instance.GetText ("EmergencyCheckText"), true, EmergencyYes);
                            break;
                        // Forced update: the start button stays hidden and the popup offers only
                        // the store page.
                        case -6:
                            TitleButton.SetActive (false);
                            LoadingLabel.SetActive (false);
                            Debug.Log ("need update force (can not play)");
                            SelectPopup selectPopupUpdate = DormeBex.PopupManager.instance.CreatePopup<SelectPopup> (HDDefine.PopupType.SelectPopup);
                            selectPopupUpdate.Setting (TextManager.instance.GetText ("NeedUpdateTitleText"), TextManager.instance.GetText ("NeedUpdateCommentText"), true, NeedUpdateYes, null, false);
                            break;
                        // Optional update: shows the update popup with Yes and No callbacks, then
                        // runs the same steps as code 0 so the player can start either way.
                        case -7:
                            // 유저가 진입 가능
                            Debug.Log ("need update (can play)");
                            SelectPopup updateSelect = DormeBex.PopupManager.instance.CreatePopup<SelectPopup> (HDDefine.PopupType.SelectPopup);
                            updateSelect.Setting (TextManager.instance.GetText ("NeedUpdateTitleText"), TextManager.instance.GetText ("NeedUpdateCommentText"), false, NeedUpdateYes, NeedUpdateNo, false);

                            DataManager.instance.IsAbusingUser = false;

                            DataManager.instance.sActionCount.Value++;
                            LanviRex.NetworkManager.instance.Web_Request(new Web_ActionCount(null), false);
                            DataManager.instance.mNickName = jsonResult["nick"] == null ? "empty" : jsonResult["nick"].ToString();

                            HDTime.TimeInitialize(long.Parse(jsonResult["time"].ToString()));

                            if (jsonResult.Keys.Contains("token")) 
                                DataManager.instance.mServerConfirmToken = jsonResult["token"].ToString();

                            DataManager.instance.SaveDataFile();
                            TitleButton.SetActive(true);
                            LoadingLabel.SetActive(true);

                            if (jsonResult.Keys.Contains("days3"))
                                DataManager.instance.ServerUseDays3Flag = (int.Parse(jsonResult["days3"].ToString()) == 1);

                            if (jsonResult.Keys.Contains("week"))
                                DataManager.instance.ServerUseWeekFlag = (int.Parse(jsonResult["week"].ToString()) == 1);

                            if (jsonResult.Keys.Contains("daily"))
                                DataManager.instance.ServerUseDailyFlag = (int.Parse(jsonResult["daily"].ToString()) == 1);

                            if (jsonResult.Keys.Contains("autosell"))
                                DataManager.instance.ServerUseAutoSell = (int.Parse(jsonResult["autosell"].ToString()) == 1);

                            break;
                    }
                }
                else
                {
                    // A success without a "result" key is retried by sending the sign request
                    // again on the next frame.
                    mVerificationState = HDDefine.VerificationState.SignTry;
                }
                break;
            case LanviRex.LanviRexCode.NetworkPoor:
                mVerificationState = HDDefine.VerificationState.SignTry;
                break;
            case LanviRex.LanviRexCode.NotReachable:
                mVerificationState = HDDefine.VerificationState.SignGuidePopupWait;
                break;
        }
    }

    /// <summary>
    /// Retry handler for the network error popups: it uses the current state to tell a registration
    /// failure from a sign failure and returns to the matching earlier step. Other states leave the
    /// popup open.
    /// </summary>
    void NetworkErrorPopupCallback()
    {
        switch (mVerificationState)
        {
            // Registration failures go back to UserToken; since waitTime is already spent after a
            // timeout, the request is sent again on the next frame.
            case HDDefine.VerificationState.RegistUUID:
            case HDDefine.VerificationState.RegistGuidePopupWait:
                DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
                mVerificationState = HDDefine.VerificationState.UserToken;
                break;
            // Sign failures go back to SignTry, which rebuilds the URL with the current token and
            // counts.
            case HDDefine.VerificationState.Signing:
            case HDDefine.VerificationState.SignGuidePopupWait:
                DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
                mVerificationState = HDDefine.VerificationState.SignTry;
                break;
        }
    }

    protected override void LateProcess()
    {
    }

    protected override void AwakeInitialize()
    {

    }

    protected override void EnableProcess()
    {

    }

    /// <summary>
    /// Destroys TitleObject when the scene is disabled, if one is held.
    /// </summary>
    protected override void DisableProcess()
    {
        if (TitleObject != null) {
            Destroy(TitleObject);
        }

    }
    #endregion

    #region FSM Method
    /// <summary>
    /// Coroutine that loops forever, pulsing ButtonSprite between scales (1.0, 1.1) and (1.1, 1.0),
    /// with each half taking 1.5 accumulated seconds.
    /// </summary>
    IEnumerator TouchSpriteAnimationStart()
    {
        float lateTime = 0;
        bool isActiveFlag = true;
        ButtonSprite.SetActive(false);
        ButtonCollider.SetActive(false);
        float percent = 0;
        ButtonSprite.SetActive(true);
        ButtonCollider.SetActive(true);

        while (true)
        {
            // Adds the fixed timestep once per rendered frame, so the pace depends on frame count.
            // For example, with a 0.02 step each half-cycle lasts 75 frames.
            lateTime += Time.fixedDeltaTime;
            if (isActiveFlag)
            {
                // percent rises from 0 to 1; at lateTime 0.75 it is 0.5, giving a scale of (1.05,
                // 1.05) halfway through.
                percent = lateTime / 1.5f;
                ButtonSprite.transform.localScale = new Vector3(1.0f + percent * 0.1f, 1.1f - 0.1f * percent, 0);
                if (lateTime >= 1.5f)
                {
                    isActiveFlag = false;
                    lateTime = 0.0f;
                    ButtonSprite.transform.localScale = new Vector3(1.1f, 1.0f, 0);
                }
            }
            else
            {
                percent = lateTime / 1.5f;
                ButtonSprite.transform.localScale = new Vector3(1.1f - percent * 0.1f, 1.0f + 0.1f * percent, 0);
                if (lateTime >= 1.5f)
                {
                    isActiveFlag = true;
                    lateTime = 0.0f;
                    ButtonSprite.transform.localScale = new Vector3(1.0f, 1.1f, 0);
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Loads the Game scene; HDSceneManager.SceneChange is passed true.
    /// </summary>
    public void TouchNextScene()
    {
        HDSceneManager.instance.SceneChange(HDDefine.SceneType.Game, true);
    }

    #endregion

    #region Callback Method
    /// <summary>
    /// Opens the VocPopup only the first time; later presses do nothing, and the block popup is not
    /// closed here.
    /// </summary>
    void BlockYes()
    {
        if (vocCount == 0) {
            DormeBex.PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
            vocCount++;
        }
    }

    void AbusingCheckYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    /// <summary>
    /// Opens the external notice page only when the country code is KR, then closes the popup in
    /// every case.
    /// </summary>
    void EmergencyYes()
    {
        if (DataManager.instance.m_eCountryCode == HDDefine.HDCountryCode.KR) {
            Application.OpenURL("http://cafe.naver.com/swordknights/");
        }
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    /// <summary>
    /// Closes the popup, then opens the store page for the app.
    /// </summary>
    void NeedUpdateYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
        Application.OpenURL("market://details?id=com.lorlatro.stealerg");
    }

    /// <summary>
    /// Declining the optional update only closes the popup; code -7 has already shown the start
    /// button.
    /// </summary>
    void NeedUpdateNo()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }
    #endregion
}
