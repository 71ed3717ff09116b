using System;
using System.Text;
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;
    /// <summary>
    /// Set only after a successful SteamAPI.Init and never cleared, so a later SteamManager throws.
    /// </summary>
    private static bool s_EverInialized;

    private bool m_bInitialized;

    private Steamworks.SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

    bool isRequest = false;   //是否请求得到成就


    private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }

    void Awake()   //主要的激活Steam通道，游戏从开头打开就一直调用，不单独区分场景
    {
        // Only one instance of SteamManager at a time!
        if (s_instance != null)
        {
            // A duplicate object is destroyed before it can touch the API.
            Destroy(gameObject);
            return;
        }
        s_instance = this;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.StartUP + "steam");

        if (s_EverInialized)   //表示steam过一次
        {
            // This is almost always an error.
            // The most common case where this happens is when SteamManager gets destroyed because of Application.Quit(),
            // and then some Steamworks code in some other OnDestroy gets called afterwards, creating a new SteamManager.
            // You should never call Steamworks functions in OnDestroy, always prefer OnDisable if possible.
            throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
        }

        // The object persists across scenes so Shutdown runs only when the game ends.
        DontDestroyOnLoad(gameObject);

        if (!Packsize.Test())
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
        }

        if (!DllCheck.Test())
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.

            // Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
            // remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppId_t(480)".
            // See the Valve documentation for more information: https://partner.steamgames.com/doc/api/steam_api#SteamAPI_RestartAppIfNecessary
            if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))  //这一步是直接通过已经订阅游戏的Steam启动游戏，游戏在Steam备份好的
            {
                Application.Quit();
                return;
            }
        }
        catch (System.DllNotFoundException e)
        { // We catch this exception here, as it will be the first occurrence of it.
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // Valve's documentation for this is located here:
        // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown

        m_bInitialized = SteamAPI.Init();  //****正式初始化Steam
        if (!m_bInitialized)  //如果Steam初始化失败的话就抛出下面的error
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

            return;
        }

        // Stays false when Init fails, so a later instance may try again.
        s_EverInialized = true;

        SendBuildNumber();
    }

    // This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
    void OnEnable()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (!m_bInitialized)
        {
            return;
        }

        if (m_SteamAPIWarningMessageHook == null)
        {
            // Set up our callback to receive warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to receive warnings.
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }
    }

    // OnApplicationQuit gets called too early to shutdown the SteamAPI.
    // Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
    // Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be garenteed upon Shutdown. Prefer OnDisable().
    void OnDestroy()
    {
        if (s_instance != this)
        {
            return;
        }

        s_instance = null;

        if (!m_bInitialized)
        {
            return;
        }

        SteamAPI.Shutdown();
    }

    void Update()
    {
        if (!m_bInitialized)
        {
            return;
        }

        // Run Steam client callbacks
        SteamAPI.RunCallbacks();
    }

    public static SteamManager Instance { get { return s_instance; } }  //实体
    public string BuildNumber { get; private set; }
    /// <summary>
    /// Throws a NullReferenceException when no instance exists.
    /// </summary>
    public static bool Initialized { get { return Instance.m_bInitialized; } }

    void Start()  //主要是获取成就的相关操作
    {
        isRequest = SteamUserStats.RequestCurrentStats();   //请求得到成就

    }

    /// <summary>
    /// Listeners receive the build id through BuildNumber once Steam has been initialised.
    /// </summary>
    void SendBuildNumber()
    {
        BuildNumber = SteamApps.GetAppBuildId().ToString(); //获得版本号
        MessageCenter.sendMessage("CreatedBuildNumber", null);
    }

    /// <summary>
    /// Stats must have been requested before an achievement is set, so the request is retried here
    /// when needed. If it still fails, the unlock is dropped.
    /// </summary>
    public void SetAchievement(string name)
    {
        if (!isRequest)  //第一次得到一个成就时再request一次
        {
            isRequest = SteamUserStats.RequestCurrentStats();
        }
        if (isRequest)
        {
            SteamUserStats.SetAchievement(name);
            SteamUserStats.StoreStats();
        }

    }
}
