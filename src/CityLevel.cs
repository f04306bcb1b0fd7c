/*
 * City level that registers itself as CityLevel.Instance. When loading finishes it either runs a
 * one-shot StartHandler or opens InGameMainWnd.
 */
using UnityEngine;

public class CityLevel : BaseLevel
{
    public delegate void StartEventHandler();

    public static CityLevel.StartEventHandler StartHandler;

    public static CityLevel Instance
    {        
        get;
        private set;
    }
    
    //车库
    private Transform mCar;

    //宝箱
    private Transform mChest;

    //地图
    private Transform mMapCity;

    //室内地图
    private Transform mMapInside;

    public override void OnLoadingFinished()
    {
        if (StartHandler != null)
        {
            StartHandler();
            // Cleared after the call, so it runs for one load only; a handler that assigns a new
            // StartHandler during the call is wiped here too.
            StartHandler = null;
        }
        else
        {
            Window<InGameMainWnd>.Open();
        }

        base.OnLoadingFinished();
    }

    public override void OnAwake()
    {
        //单例
        Instance = this;

        base.OnAwake();
    }

    public void Init()
    {
       
    }
}
