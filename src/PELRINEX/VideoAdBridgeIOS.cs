/*
 * Carries a video ad's lifecycle on iOS between managed code and a native library linked into the
 * app. Create stores the VideoAd in a static field, creates the native ad and registers four
 * static callbacks. Load, PlayAd, IsAdPlayable and Destroy call straight into native code. Native
 * events come back through the static callbacks, which forward to the stored VideoAd, so Create
 * must run before any of them fire.
 */
using System.Runtime.InteropServices;

using AOT;

using UnityEngine;

namespace PELRINEX
{
	class VideoAdBridgeIOS : VideoAdBridge
	{
		// instance
		static VideoAd mVideoAd;
		
		// dll imports
		[DllImport("__Internal")]
		private static extern void PELRINEXVideoAdBridgeCreate(int pid);

		[DllImport("__Internal")]
		private static extern void PELRINEXVideoAdBridgeLoad();
		
		[DllImport("__Internal")]
		private static extern void PELRINEXVideoAdBridgePlay();

		[DllImport("__Internal")]
		private static extern void PELRINEXVideoAdBridgeDestroy();

		[DllImport("__Internal")]
		private static extern bool PELRINEXVideoAdBridgeIsAdPlayable();

		[DllImport("__Internal")]
		private static extern void PELRINEXVideoAdBridgeOnAdReceive(PELRINEXVideoAdPlayableExternalCallback callback);
		
		[DllImport("__Internal")]
		private static extern void PELRINEXVideoAdBridgeOnAdStart(PELRINEXVideoAdStartExternalCallback callback);

		[DllImport("__Internal")]
		private static extern void PELRINEXVideoAdBridgeOnAdClose(PELRINEXVideoAdEndExternalCallback callback);

		[DllImport("__Internal")]
		private static extern void PELRINEXVideoAdBridgeOnAdError(PELRINEXVideoAdErrorExternalCallback callback);

		private static PELRINEXVideoAdPlayableExternalCallback mPlayableCallback;
		private static PELRINEXVideoAdStartExternalCallback mStartCallback;
		private static PELRINEXVideoAdEndExternalCallback mEndCallback;
		private static PELRINEXVideoAdErrorExternalCallback mErrorCallback;

		public override void Create(int pid, VideoAd videoAd)
		{
			// Kept static because the native callbacks are static, so a later Create from any
			// instance sends all events to the new VideoAd.
			mVideoAd = videoAd;
			
			// create video ad in native code
			PELRINEXVideoAdBridgeCreate(pid);
			
			// setting ad callback functions in native code
			PELRINEXVideoAdBridgeOnAdReceive(videoAdDidReceiveAdBridgeCallback);
			PELRINEXVideoAdBridgeOnAdStart(videoAdDidStartPlayingBridgeCallback);
			PELRINEXVideoAdBridgeOnAdClose(videoAdDidCloseBridgeCallback);
			PELRINEXVideoAdBridgeOnAdError(videoAdFailWithErrorBridgeCallback);
		}

		public override bool IsAdPlayable()
		{
			// Asks the native side directly instead of reading mVideoAd.isAdPlayable, so the two
			// values can differ.
			return PELRINEXVideoAdBridgeIsAdPlayable();
		}
		
		public override void Load()
		{
			// reset playable flag
			mVideoAd.isAdPlayable = false;
			// The flag is cleared first, so it stays false until the native receive callback sets
			// it for this load.
			PELRINEXVideoAdBridgeLoad();
		}

		public override void PlayAd()
		{
			PELRINEXVideoAdBridgePlay();
		}
		
		public override void Destroy()
		{
			PELRINEXVideoAdBridgeDestroy();
		}

		public override void OnAdEnd(PELRINEXVideoAdEndCallback callback)
		{
		}

		public override void OnAdStart(PELRINEXVideoAdStartCallback callback)
		{
		}

		public override void OnAdError(PELRINEXVideoAdErrorCallback callback)
		{
		}
		
		public override void OnAdPlayable(PELRINEXVideoAdPlayableCallback callbac)
		{
		}
		
		// callback functions from native code
		[MonoPInvokeCallback(typeof(PELRINEXVideoAdPlayableExternalCallback))]
		static void videoAdDidReceiveAdBridgeCallback()
		{
			// Set before VideoAdPlayable is called, so code reacting to that call sees the ad as
			// playable.
			mVideoAd.isAdPlayable = true;
			mVideoAd.VideoAdPlayable();
		}
		
		/// <summary>
		/// MonoPInvokeCallback lets native code call these methods under ahead-of-time compilation,
		/// which needs them to be static.
		/// </summary>
		[MonoPInvokeCallback(typeof(PELRINEXVideoAdStartExternalCallback))]
		static void videoAdDidStartPlayingBridgeCallback()
		{
			mVideoAd.VideoAdStart();
		}
		
		[MonoPInvokeCallback(typeof(PELRINEXVideoAdEndExternalCallback))]
		static void videoAdDidCloseBridgeCallback(bool isSuccessfulView, bool isCallToActionClicked)
		{
			mVideoAd.VideoAdEnd(isSuccessfulView, isCallToActionClicked);
		}
		
		[MonoPInvokeCallback(typeof(PELRINEXVideoAdErrorExternalCallback))]
		static void videoAdFailWithErrorBridgeCallback(int errorCode)
		{
			mVideoAd.VideoAdError(errorCode);
		}
	}
}
