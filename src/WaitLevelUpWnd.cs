/*
 * Waits three seconds of scaled time after starting, then opens the level-up window and closes
 * itself.
 */
using UnityEngine;
using System.Collections;

public class WaitLevelUpWnd : BaseWindow
{
    private void Awake()
    {
      
	}

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(3f);
		Window<LevelUpWnd>.Open();
		Window<WaitLevelUpWnd>.Close();

	}

    private void Init()
    {
       		
    }

	private void OnClickButtonClose(GameObject sender)
	{
		UnityEngine.Debug.Log("OnClickButtonClose");
	}
}
