// Stand-in for MagicalFX's FX_SpawnDirection effect script: only the spawn count others read.
using UnityEngine;

namespace MagicalFX
{
	public class FX_SpawnDirection : MonoBehaviour
	{
		/// <summary>How many objects the effect spawns in a row.</summary>
		public int Number;
	}
}
