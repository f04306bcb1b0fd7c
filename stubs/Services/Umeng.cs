// Stand-in for the Umeng analytics SDK's Unity plugin: nothing is sent; the calls are printed.
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		static bool sLogEnabled;

		public static void Start()
		{
			Debug.Log("Umeng.Analytics.Start");
		}

		public static void SetLogEnabled(bool value)
		{
			sLogEnabled = value;
			Debug.Log("Umeng.Analytics.SetLogEnabled(" + sLogEnabled + ")");
		}
	}
}
