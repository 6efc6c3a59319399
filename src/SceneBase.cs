using UnityEngine;

/// <summary>
/// Base of the scene scripts (TitleScript, GameMain) that HDSceneManager switches. The engine's
/// lifecycle calls are handed to the scene's own steps: Awake to AwakeInitialize, OnEnable and
/// OnDisable to EnableProcess and DisableProcess, Start to Initialize (then mInitFlag is raised,
/// which the loading screen waits for), Update and LateUpdate to Process and LateProcess once
/// initialised.
/// </summary>
public abstract class SceneBase : MonoBehaviour
{
    /// <summary>
    /// Set once Initialize has returned; HDSceneManager stays in Loading until it is.
    /// </summary>
    public bool mInitFlag = false;

    #region Abstract Method
    protected abstract void Initialize();
    protected abstract void Process();
    protected abstract void LateProcess();
    protected abstract void AwakeInitialize();
    protected abstract void EnableProcess();
    protected abstract void DisableProcess();
    #endregion

    void Awake()
    {
        mInitFlag = false;
        AwakeInitialize();
    }

    void OnEnable()
    {
        EnableProcess();
    }

    void Start()
    {
        Initialize();
        mInitFlag = true;
    }

    void Update()
    {
        if (mInitFlag)
        {
            Process();
        }
    }

    void LateUpdate()
    {
        if (mInitFlag)
        {
            LateProcess();
        }
    }

    void OnDisable()
    {
        DisableProcess();
    }
}
