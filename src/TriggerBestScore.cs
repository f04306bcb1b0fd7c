/*
 * Reports mBestScoreType to GameLevel.HighScore whenever any collider enters this object's
 * trigger.
 */
using UnityEngine;

public class TriggerBestScore : MonoBehaviour {

	public int mBestScoreType = 0;

	private void OnTriggerEnter(Collider collider)
	{
		Debug.Log("TriggerBestScore OnTriggerEnter");
		GameLevel.Instance.HighScore(mBestScoreType);
	}
}
