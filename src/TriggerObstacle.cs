/*
 * Any collider entering this trigger calls GameLevel.Dead with this obstacle's id.
 */
using UnityEngine;

public class TriggerObstacle : MonoBehaviour
{

	public int id;

	private void OnTriggerEnter(Collider collider)
	{
		GameLevel.Instance.Dead(id);
	}
}
