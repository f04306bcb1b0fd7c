// Stand-in for the Baidu mobile game SDK's Unity plugin (rewarded video, interstitial ad, local
// notification, toast). Nothing is shown: each call prints what it was given. A loaded video plays
// until the host ends it through EndVideo, and the game hears of the end the way the SDK answers a
// Unity game: a message to a game object.
using UnityEngine;

public static class BaiduGameSDK
{
	/// <summary>The game object the SDK answers.</summary>
	public const string ReceiverObject = "MainScript";

	/// <summary>The message sent when a video ends; its argument is "1" when watched to the end, else "0".</summary>
	public const string VideoEndMessage = "OnVideoViewEnd";

	/// <summary>True once a video is loaded, until it has been played.</summary>
	public static bool VideoIsReady;

	/// <summary>True while a video plays, until the host calls EndVideo.</summary>
	public static bool VideoIsPlaying { get; private set; }

	public static void getVideoView()
	{
		VideoIsReady = true;
		Debug.Log("BaiduGameSDK.getVideoView: video loaded, VideoIsReady=" + VideoIsReady);
	}

	public static void showVideoView()
	{
		if (!VideoIsReady || VideoIsPlaying)
		{
			Debug.Log("BaiduGameSDK.showVideoView: " + (VideoIsPlaying ? "a video is already playing" : "no video loaded"));
			return;
		}
		VideoIsPlaying = true;
		Debug.Log("BaiduGameSDK.showVideoView: video playing");
	}

	/// <summary>Host seam: the playing video ends, watched to the end or closed early.</summary>
	public static void EndVideo(bool watched)
	{
		if (!VideoIsPlaying)
		{
			Debug.Log("BaiduGameSDK.EndVideo: no video playing");
			return;
		}
		VideoIsPlaying = false;
		VideoIsReady = false;
		string arg = watched ? "1" : "0";
		Debug.Log("BaiduGameSDK: video ended, " + ReceiverObject + "." + VideoEndMessage + "(\"" + arg + "\")");
		GameObject receiver = GameObject.Find(ReceiverObject);
		if (receiver) receiver.SendMessage(VideoEndMessage, arg, SendMessageOptions.DontRequireReceiver);
	}

	public static void getBlockView()
	{
		Debug.Log("BaiduGameSDK.getBlockView: interstitial ad shown");
	}

	public static void displayNt(string title, string text, string id, long seconds)
	{
		Debug.Log("BaiduGameSDK.displayNt: notification " + id + " \"" + title + "\" \"" + text + "\" in " + seconds + " s");
	}

	public static void showToast(string text)
	{
		Debug.Log("BaiduGameSDK.showToast: " + text);
	}
}
