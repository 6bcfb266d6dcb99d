// Stand-in for the ByteDance.Union (Pangle / Chuanshanjia) ad SDK: the real one works only on a phone,
// and the scripts reach it only there. Plain: loads never call back, nothing is ever shown or paid.
namespace ByteDance.Union
{
    public enum AdOrientation { Vertical }

    public sealed class AdSlot
    {
        public sealed class Builder
        {
            public Builder SetCodeId(string codeId) => this;
            public Builder SetImageAcceptedSize(int width, int height) => this;
            public Builder SetMediaExtra(string mediaExtra) => this;
            public Builder SetOrientation(AdOrientation orientation) => this;
            public Builder SetSupportDeepLink(bool support) => this;
            public Builder SetUserID(string userId) => this;
            public AdSlot Build() => new AdSlot();
        }
    }

    public static class SDK
    {
        public static AdNative CreateAdNative() => new AdNative();
        public static void RequestPermissionIfNecessary() { }
    }

    public sealed class AdNative
    {
        public void LoadRewardVideoAd(AdSlot slot, IRewardVideoAdListener listener) { }
        public void LoadSplashAd(AdSlot slot, ISplashAdListener listener) { }
        public BUSplashAd LoadSplashAd_iOS(AdSlot slot, ISplashAdListener listener) => null;
    }

    public sealed class BUSplashAd
    {
        public object getCurrentSplshAd() => null;
        public int GetInteractionType() => 0;
        public void SetDownloadListener(IAppDownloadListener listener) { }
        public void SetSplashInteractionListener(ISplashAdInteractionListener listener) { }
    }

    public sealed class RewardVideoAd
    {
        public void SetDownloadListener(IAppDownloadListener listener) { }
        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener) { }
        public void ShowRewardVideoAd() { }
    }

    public sealed class ExpressRewardVideoAd { }

    public interface IAppDownloadListener
    {
        void OnIdle();
        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFinished(long totalBytes, string fileName, string appName);
        void OnInstalled(string fileName, string appName);
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);
        void OnRewardVideoCached();
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public interface ISplashAdListener
    {
        void OnError(int code, string message);
        void OnSplashAdLoad(BUSplashAd ad);
    }

    public interface ISplashAdInteractionListener
    {
        void OnAdClicked(int type);
        void OnAdShow(int type);
        void OnAdSkip();
        void OnAdTimeOver();
        void OnAdClose();
    }
}
