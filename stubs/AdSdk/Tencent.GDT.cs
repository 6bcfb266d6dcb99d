// Stand-in for the Tencent.GDT (Youlianghui) ad SDK: the real one works only on a phone, and the
// scripts reach it only there. Plain: loads never call back, nothing is ever shown or paid.
using System;

namespace Tencent.GDT
{
    public static class GDTSDKManager
    {
        public static void Init(string appId) { }
    }

    public struct AdSize
    {
        public AdSize(int width, int height) { }
    }

    public sealed class AdError { }

    public sealed class SplashAd
    {
        public SplashAd(string placementId) { }
        public void SetListener(ISplashAdListener listener) { }
        public void SetFetchDelay(int delay) { }
        public void SetSkipView(object skipView) { }
        public void LoadAd() { }
        public void Show(object container) { }
    }

    public sealed class RewardVideoAd
    {
        public RewardVideoAd(string placementId) { }
        public void SetListener(IRewardVideoAdListener listener) { }
        public void SetVideoMuted(bool muted) { }
        public void LoadAd() { }
        public void ShowAD() { }
    }

    public sealed class UnifiedBannerAd
    {
        public UnifiedBannerAd(string placementId, AdSize size) { }
        public void SetListener(IUnifiedBannerAdListener listener) { }
        public void LoadAndShowAd() { }
        public void CloseAd() { }
        public IntPtr GetIOSNativeView() => IntPtr.Zero;
        public object GetAndroidNativeView() => null;
    }

    public interface ISplashAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdExposured();
        void OnAdClicked();
        void OnAdShown();
        void OnAdClosed();
        void OnAdTick(long leftTime);
        void OnApplicationBackground();
    }

    public interface IRewardVideoAdListener
    {
        void OnAdLoaded();
        void OnVideoCached();
        void OnAdShown();
        void OnAdExposured();
        void OnRewarded();
        void OnAdClicked();
        void OnVideoCompleted();
        void OnAdClosed();
        void OnError(AdError error);
    }

    public interface IUnifiedBannerAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnDetailPageShown();
        void OnDetailPageClosed();
    }
}
