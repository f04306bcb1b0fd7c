/*
 * Spawns one copy of the Skill prefab in front of this object, shifted sideways by Offset and
 * turned to face this object's right.
 */
using UnityEngine;


namespace MagicalFX
{
	public class RaisingWall : MonoBehaviour 
	{
		public GameObject Skill;
		public float Offset = -7;
		public float Distance = 2;


		private void Start() 
		{
			if (Skill != null)
			{
				//Calc for prefab with wall away
				var fxSpawnDirection = Skill.GetComponent<FX_SpawnDirection>();
				if (fxSpawnDirection)
				{
					// The offset centres a prefab of Number parts: Number 5 gives 2.5, truncated
					// to 2, so Offset is -2.
					Offset = -(int)(fxSpawnDirection.Number / 2f);
				}					
			}
			Raising();
		}

		private void Raising()
		{
			if (Skill != null)
			{
				// The spawn point is Distance units ahead and Offset units along right, with a
				// negative Offset moving it left.
				var go = (GameObject)Instantiate(Skill, transform.position + transform.forward * Distance + transform.right * Offset, Skill.transform.rotation);
				go.transform.forward = transform.right;//move to side by "right"
			}
		}
	}
}
