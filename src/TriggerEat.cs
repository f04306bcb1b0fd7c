/*
 * On any trigger entry, calls GameLevel.Eat and deactivates itself so it fires only once.
 */
using UnityEngine;

public class TriggerEat : MonoBehaviour 
{

	private void OnTriggerEnter(Collider collider)
	{
		Debug.Log("TriggerEat OnTriggerEnter");
		GameLevel.Instance.Eat();
		gameObject.SetActive(false);
	}
}
