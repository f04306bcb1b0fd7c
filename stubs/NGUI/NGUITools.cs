// Stand-in for NGUI: NGUITools, the helpers the game calls: adding a prefab copy as a child,
// activating and destroying objects, playing UI sounds at the saved sound volume, an inclusive
// random range and a component search up the hierarchy.
using UnityEngine;

public static class NGUITools
{
	static AudioSource sSource;

	// 0..1, kept in PlayerPrefs under "Sound".
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", Mathf.Clamp01(value)); }
	}

	// A copy of prefab under parent, named after the prefab, at the parent's origin and layer.
	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		if (prefab == null) return null;
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name;
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	// A GameObject leaves its parent at once, so child lists no longer count it.
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	// Plays the clip once on a hidden audio object; nothing plays without a clip or at volume 0.
	public static AudioSource PlaySound(AudioClip clip)
	{
		float volume = soundVolume;
		if (clip == null || volume < 0.01f) return null;
		if (sSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			UnityEngine.Object.DontDestroyOnLoad(go);
			sSource = go.AddComponent<AudioSource>();
		}
		sSource.PlayOneShot(clip, volume);
		return sSource;
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}

	// The first T on go or one of its parents; only probes, never creates.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T found;
			if (t.gameObject.TryGetComponent<T>(out found)) return found;
		}
		return null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		return trans != null ? FindInParents<T>(trans.gameObject) : null;
	}
}
