/*
 * Base MonoBehaviour for a level scene. Unity's Awake, Start, Update and OnDestroy are passed on
 * to the virtual OnAwake, OnStart, OnUpdate and OnExit hooks, and the other virtual hooks mark
 * match events. The level timer runs only between OnFight and OnWin or OnLose. OnComplete raises
 * the Complete flag but does not stop the timer. Awake publishes the newest level as the static
 * Instance.
 */
using UnityEngine;
using System.Collections;

public class BaseLevel : MonoBehaviour
{
    public static BaseLevel Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Seconds added from Time.deltaTime while mUpdateLevelTime is true; nothing here resets it.
    /// </summary>
    private float mLevelTime;

    private bool mUpdateLevelTime;

    private bool mComplete;

    public float LevelTime
    {
        get
        {
            return mLevelTime;
        }
    }

    public bool UpdateLevelTime
    {
        get
        {
            return mUpdateLevelTime;
        }
    }

    public bool Complete
    {
        get
        {
            return mComplete;
        }
    }

    public virtual void OnLoadingFinished()
    {
        
    }

    public virtual void OnLoadingDelayFinished()
    {
        
    }

    public virtual void OnAwake()
    {
        
    }

    public virtual void OnStart()
    {

    }

    public virtual void OnUpdate()
    {

    }

    public virtual void OnExit()
    {

    }

    public virtual void OnFight()
    {
        mUpdateLevelTime = true;
    }

    public virtual void OnComplete()
    {
        mComplete = true;
    }

    public virtual void OnCountdown()
    {

    }

    public virtual void OnRankSort()
    {
        
    }

    public virtual void OnWin()
    {
        mUpdateLevelTime = false;
    }

    public virtual void OnLose()
    {
        mUpdateLevelTime = false;
    }

    void Awake()
    {
        // Set before OnAwake runs, so overrides can already reach the base Instance.
        Instance = this;

        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        // Subclasses that override OnFight, OnWin or OnLose must call the base version, or the
        // timer never starts or never stops.
        if (mUpdateLevelTime)
        {
            mLevelTime += Time.deltaTime;
        }

        OnUpdate();
    }

    void OnDestroy()
    {
        OnExit();
    }


    public IEnumerator SpawnLocalPlayer()
    {
        // Looks up the table row for the player's role; a missing row is logged and ends the
        // coroutine.
        var tmpUnitBase = Singleton<UnitBaseManager>.Instance.GetItem(Singleton<PlayerDataManager>.Instance.UserAttrib.Role);

        if (tmpUnitBase == null)
        {
            Debug.LogErrorFormat("BaseLevel: 找不到表格数据UnitBase[{0}]", Singleton<PlayerDataManager>.Instance.UserAttrib.Role);

            yield break;
        }
    }

    public void SpawnOffineLocalPlayer()
    {
        var tmpUnitBase = Singleton<UnitBaseManager>.Instance.GetItem(Singleton<PlayerDataManager>.Instance.UserAttrib.Role);

        if (tmpUnitBase == null)
        {
            Debug.LogErrorFormat("OfflineTurbulenceLevel: 找不到表格数据UnitBase[{0}]", Singleton<PlayerDataManager>.Instance.UserAttrib.Role);

            return;
        }

        GameObject point = GameObject.Find("Respawn1");
    }
}
