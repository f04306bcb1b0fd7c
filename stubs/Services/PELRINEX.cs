// Stand-in for the PELRINEX video ad SDK's C# side: the bridge contract its platform bridges
// implement, VideoAd that passes ad events on to the game's callbacks, and the callback delegates.
// Its native iOS library cannot be had, so nothing here calls native code.
namespace PELRINEX
{
	public delegate void PELRINEXVideoAdPlayableCallback();
	public delegate void PELRINEXVideoAdStartCallback();
	public delegate void PELRINEXVideoAdEndCallback(bool isSuccessfulView, bool isCallToActionClicked);
	public delegate void PELRINEXVideoAdErrorCallback(int errorCode);

	public delegate void PELRINEXVideoAdPlayableExternalCallback();
	public delegate void PELRINEXVideoAdStartExternalCallback();
	public delegate void PELRINEXVideoAdEndExternalCallback(bool isSuccessfulView, bool isCallToActionClicked);
	public delegate void PELRINEXVideoAdErrorExternalCallback(int errorCode);

	/// <summary>What a platform bridge does for a VideoAd.</summary>
	public abstract class VideoAdBridge
	{
		public abstract void Create(int pid, VideoAd videoAd);
		public abstract bool IsAdPlayable();
		public abstract void Load();
		public abstract void PlayAd();
		public abstract void Destroy();
		public abstract void OnAdEnd(PELRINEXVideoAdEndCallback callback);
		public abstract void OnAdStart(PELRINEXVideoAdStartCallback callback);
		public abstract void OnAdError(PELRINEXVideoAdErrorCallback callback);
		public abstract void OnAdPlayable(PELRINEXVideoAdPlayableCallback callback);
	}

	/// <summary>One video ad: the bridge reports its events here, and they go on to the callbacks set.</summary>
	public class VideoAd
	{
		public bool isAdPlayable;

		public PELRINEXVideoAdPlayableCallback playableCallback;
		public PELRINEXVideoAdStartCallback startCallback;
		public PELRINEXVideoAdEndCallback endCallback;
		public PELRINEXVideoAdErrorCallback errorCallback;

		public void VideoAdPlayable() { if (playableCallback != null) playableCallback(); }
		public void VideoAdStart() { if (startCallback != null) startCallback(); }
		public void VideoAdEnd(bool isSuccessfulView, bool isCallToActionClicked) { if (endCallback != null) endCallback(isSuccessfulView, isCallToActionClicked); }
		public void VideoAdError(int errorCode) { if (errorCallback != null) errorCallback(errorCode); }
	}
}
