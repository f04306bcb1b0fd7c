/*
 * Long-lived root behaviour that survives scene loads and holds the guide switch, the background
 * music source and the share SDK component. Start loads or creates player data through
 * PlayerDataManager's RequestInGameCmd, then either shows the error or loads scene 4000, and
 * schedules a notification through the game SDK. The music methods fade volume with DOTween. Only
 * the stop fade carries the "music" id, so each play method can kill a pending stop before
 * starting. Sharing runs in a chain: startShare captures a screenshot in a coroutine,
 * callbackShareScreenshot builds the share content, and ShareResultHandler reports the outcome as
 * a toast.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.IO;

public class MainScript : MonoBehaviour
{
    /// <summary>
    /// When false, CheckNewGuide never starts a tutorial.
    /// </summary>
    public bool Guide = true;
    public static MainScript Instance { get; private set; }

    private AudioSource mAudioSource;

    private cn.sharesdk.unity3d.ShareSDK ssdk;

    private void Awake()
    {
        Instance = this;
        
        // Keeps this object and its AudioSource alive when LoadScene replaces the current scene.
        DontDestroyOnLoad(this);

        Localization.language = "Chinese";

        // May be null when no AudioSource is attached; every music method then returns without
        // acting.
        mAudioSource = GetComponent<AudioSource>();

        ssdk = GetComponent<cn.sharesdk.unity3d.ShareSDK>();
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("MainScript Start()");

        LanguageHelper.Init();

        GlobalScript.ShowLoadingStart();


        Debug.Log("MainScript LoadVideo");

        BaiduGameSDK.getVideoView();


        // The callback gets an empty string once the save is loaded or created; only then is scene
        // 4000 loaded, otherwise ErrorWnd shows the message.
        Singleton<PlayerDataManager>.Instance.Register(EOpCode.RequestInGameCmd, new RequestInGameCmd(), delegate (string err)
        {
            GlobalScript.ShowLoadingEnd();

            if (!string.IsNullOrEmpty(err))
            {
                Window<ErrorWnd>.Open().SetMessage(err);
                return;
            }


            LoadingHelper.LoadScene(4000);
        });

         Debug.Log("MainScript Start() 111");


        // 60 * 22 * 60 = 79,200, passed unchanged as the notification's time argument.
        long startTimeSp = 60 * 22 * 60;
        BaiduGameSDK.displayNt("异次元冲刺", "最高记录等待您的刷新", "1", startTimeSp);
        Debug.Log("MainScript Start() 2222");

        Debug.Log("MainScript Start() 3333");

        
    }

    /// <summary>
    /// The ad SDK's answer when a video shown by showVideoView ends: "1" when it was watched. A
    /// watched video continues the run while the result window is open, or else pays the play page's
    /// reward; a cut-short one resumes the continue countdown.
    /// </summary>
    public void OnVideoViewEnd(string watched)
    {
        if (Window<FightFinishWnd>.Exist)
        {
            if (watched == "1")
                Window<FightFinishWnd>.Instance.PlayVideoAdComplete();
            else
                Window<FightFinishWnd>.Instance.PlayVideoAdIncomplete();
        }
        else if (watched == "1" && Window<PlayWnd>.Exist)
        {
            Window<PlayWnd>.Instance.VedioButtonSuccess();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }
    }

    /// <summary>
    /// A missing or unloadable clip leaves the current music as it is. Killing "music" cancels a
    /// pending stop fade so its OnComplete cannot stop the new clip. The new clip then fades in
    /// over 2 seconds from silence.
    /// </summary>
    public void PlayBackgroundMusic(string clipName)
    {
        if (string.IsNullOrEmpty(clipName) || mAudioSource == null)
            return;

        AudioClip clip = Resources.Load<AudioClip>(clipName);
        if (clip == null)
            return;

        DOTween.Kill("music");
        mAudioSource.clip = clip;
        mAudioSource.volume = 0;
        mAudioSource.Play();

        // SoundVolume is stored as a percentage; the * 1f forces float division, so 35 becomes
        // 0.35 instead of integer 0.
        DOVirtual.Float(0, Singleton<PlayerDataManager>.Instance.UserAttrib.SoundVolume * 1f / 100, 2, delegate (float value)
        {
            mAudioSource.volume = value;
        });
    }

    /// <summary>
    /// Same fade-in as the name overload, for a clip the caller already holds.
    /// </summary>
    public void PlayBackgroundMusic(AudioClip clip)
    {
        if (mAudioSource == null || clip == null)
            return;

        DOTween.Kill("music");
        mAudioSource.clip = clip;
        mAudioSource.volume = 0;
        mAudioSource.Play();

        DOVirtual.Float(0, Singleton<PlayerDataManager>.Instance.UserAttrib.SoundVolume * 1f / 100, 2, delegate (float value)
        {
            mAudioSource.volume = value;
        });
    }

    /// <summary>
    /// Fades out over 0.8 seconds and stops only after the fade completes, so the clip stays
    /// assigned for ReplayBackgroundMusic. Playing again kills this fade, so it can't stop the
    /// new music.
    /// </summary>
    public void StopBackgroundMusic()
    {
        if (mAudioSource == null)
            return;

        DOVirtual.Float(mAudioSource.volume, 0, 0.8f, delegate (float value)
        {
            mAudioSource.volume = value;
        }).OnComplete(delegate ()
        {
            mAudioSource.Stop();
        }).SetEase(Ease.Linear).SetId("music");
    }

    /// <summary>
    /// Restarts the clip left assigned by StopBackgroundMusic and fades from the current volume
    /// back up to the saved percentage over 2 seconds.
    /// </summary>
    public void ReplayBackgroundMusic()
    {
        if (mAudioSource == null)
            return;

        DOTween.Kill("music");
        mAudioSource.Play();
        DOVirtual.Float(mAudioSource.volume, Singleton<PlayerDataManager>.Instance.UserAttrib.SoundVolume * 1f / 100, 2, delegate (float value)
        {
            mAudioSource.volume = value;
        }).OnComplete(delegate ()
        {
        }).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Takes a 0–1 volume, applies it at once and stores it as a truncated percentage, for example
    /// 0.357 becomes 35, then saves to PlayerPrefs.
    /// </summary>
    public void SetBackgroundMusicVolume(float volume)
    {
        Singleton<PlayerDataManager>.Instance.UserAttrib.SoundVolume = (int)(volume * 100);

        if (mAudioSource != null)
        {
            mAudioSource.volume = volume;
        }

        Singleton<PlayerDataManager>.Instance.Save();
    }

    /// <summary>
    /// Callback shape used by PlayerDataManager.Register: an empty string means success, anything
    /// else is the error text.
    /// </summary>
    public delegate void OnResponse(string error);

    /// <summary>
    /// Waits at most about one second of Time.time for the file to appear. The callback then gets
    /// the full path on success, or false and an error text instead of the path.
    /// </summary>
    public static IEnumerator CaptureScreenshot(string path, System.Action<bool, string> callback)
    {
        // For example persistentDataPath + "/share.png" becomes "share.png"; the capture call gets
        // this name, while existence is polled on the full path.
        string newPath = path.Replace(Application.persistentDataPath + "/", string.Empty);

        // A file left by an earlier capture would end the wait at once.
        File.Delete(path);
        Application.CaptureScreenshot(newPath);
        float startTime = Time.time;
        bool success = false;
        yield return new WaitUntil(() =>
        {
            success = File.Exists(path);
            // Evaluated each frame until the file exists or more than one second has passed.
            return success || (Time.time - startTime > 1);
        });
        string p = path;
        if (!success)
        {
            p = "截屏出错！";
        }
        if (callback != null)
        {
            callback(success, p);
        }
    }

    /// <summary>
    /// Starts the capture coroutine on this behaviour; sharing continues in
    /// callbackShareScreenshot.
    /// </summary>
    public void startShare()
    {
        StartCoroutine(MainScript.CaptureScreenshot(Application.persistentDataPath + "/share.png",
            callbackShareScreenshot));
    }

    /// <summary>
    /// Shows the capture result as a toast. Only a successful capture builds share content, using
    /// the last score and the screenshot path, and opens the platform list.
    /// </summary>
    public void callbackShareScreenshot(bool sucess, string path)
    {
        BaiduGameSDK.showToast("callbackShareScreenshot=" + sucess + " " + path);

        if (sucess)
        {
            cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
            content.SetText("我在异次元冲刺中获得了"+ Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore + "分，赶紧来挑战我吧!!");
            content.SetImagePath(path);
            content.SetTitle("异次元冲刺");
            content.SetTitleUrl("http://shouji.baidu.com/game/23300379.html");
            content.SetSite("异次元冲刺");
            content.SetSiteUrl("http://shouji.baidu.com/game/23300379.html");
            content.SetUrl("http://shouji.baidu.com/game/23300379.html");
            content.SetShareType(4);
            // The handler is assigned before the list is shown so the share result reaches
            // ShareResultHandler.
            ssdk.shareHandler = new cn.sharesdk.unity3d.ShareSDK.EventHandler(ShareResultHandler);
            ssdk.ShowPlatformList(null, content, 100, 100);

        }
       
    }

    /// <summary>
    /// Logs and toasts success, failure and cancel; a failure reads the "stack" and "msg" entries
    /// from the result table. Other states produce nothing.
    /// </summary>
    void ShareResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print("share result :");
            print(MiniJSON.jsonEncode(result));
            BaiduGameSDK.showToast("ResponseState.Success");

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            BaiduGameSDK.showToast("ResponseState.Fail fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");
            BaiduGameSDK.showToast("ResponseState.Cancel");
        }
    }

}
