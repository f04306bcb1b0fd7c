// Stand-in for ShareSDK's Unity plugin (cn.sharesdk.unity3d), the social sharing service: nothing
// is posted; ShowPlatformList prints the share and answers through shareHandler at once.
using System.Collections;
using System.IO;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
	public enum ResponseState { Begin, Success, Fail, Cancel }

	public enum PlatformType { Unknown, SinaWeibo, WeChat, WeChatMoments, QQ }

	/// <summary>What to share, kept by field name.</summary>
	public class ShareContent
	{
		readonly Hashtable content = new Hashtable();

		public void SetText(string text) { content["text"] = text; }
		public void SetImagePath(string path) { content["imagePath"] = path; }
		public void SetTitle(string title) { content["title"] = title; }
		public void SetTitleUrl(string url) { content["titleUrl"] = url; }
		public void SetSite(string site) { content["site"] = site; }
		public void SetSiteUrl(string url) { content["siteUrl"] = url; }
		public void SetUrl(string url) { content["url"] = url; }
		public void SetShareType(int type) { content["type"] = type; }

		internal Hashtable GetShareParamsHashtable() { return content; }
	}

	public class ShareSDK : MonoBehaviour
	{
		public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

		public EventHandler shareHandler;

		int mReqID;

		/// <summary>
		/// Prints the share and answers at once: Success with the content's fields when its image
		/// file exists, otherwise Fail with "msg" and "stack".
		/// </summary>
		public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
		{
			int reqID = ++mReqID;
			Hashtable fields = content != null ? content.GetShareParamsHashtable() : new Hashtable();
			PlatformType type = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.Unknown;
			Debug.Log("ShareSDK.ShowPlatformList #" + reqID + " at (" + x + "," + y + "): " + MiniJSON.jsonEncode(fields));
			string image = fields["imagePath"] as string;
			ResponseState state;
			Hashtable data;
			if (!string.IsNullOrEmpty(image) && File.Exists(image))
			{
				state = ResponseState.Success;
				data = new Hashtable(fields);
			}
			else
			{
				state = ResponseState.Fail;
				data = new Hashtable();
				data["msg"] = "image not found: " + image;
				data["stack"] = "ShareSDK.ShowPlatformList";
			}
			if (shareHandler != null) shareHandler(reqID, state, type, data);
			return reqID;
		}
	}
}
