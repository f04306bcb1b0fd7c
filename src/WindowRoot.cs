/*
 * Scene-wide root that registers itself on Awake, finds the UI and HUD objects by name and
 * survives scene loads. It holds the open-window list that Window<T> maintains.
 */
using System.Collections.Generic;

public class WindowRoot : UnityEngine.MonoBehaviour
{
	public static WindowRoot Instance { get; private set;}

	public UnityEngine.GameObject UI;
	public UnityEngine.GameObject HUD;
    public List<BaseWindow> BaseWindows = new List<BaseWindow>();	

	private void Awake()
	{
		Instance = this;
		UI = UnityEngine.GameObject.Find("UI");	
		HUD = UnityEngine.GameObject.Find("HUD");
        UnityEngine.Object.DontDestroyOnLoad(this);
	}
}
