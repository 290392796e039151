// Stand-in for the BxAds ad SDK (BxLib.BxAds); not the SDK itself. No ad is shown: each listener is
// called back at once as if the ad had closed, the other calls are only reported to the host, and
// consent is kept in PlayerPrefs, accepted until saveConsentAccepted(false).
using System.Collections.Generic;
using UnityEngine;

namespace BxLib.BxAds
{
    public interface IBXListener
    {
        void onAdLoadClosed();
        void onAdWinClosed();
        void onAdLoseClosed();
        void onAdExitClosed();
        void onAdRewardedClosed();
        void onConsentResult(bool setting, bool sdkAcceptable, bool personalized);
    }

    public class BxAds
    {
        internal static BxAds s_instance;
        readonly List<IBXListener> m_listeners = new List<IBXListener>();

        public static BxAds GetInstance()
        {
            if (s_instance == null) s_instance = new BxAds();
            return s_instance;
        }

        public void AddListener(IBXListener listener)
        {
            if (!m_listeners.Contains(listener)) m_listeners.Add(listener);
        }

        public void RemoveListener(IBXListener listener) { m_listeners.Remove(listener); }

        public void OnLoaded()
        {
            Engine.Report("ad: loaded");
            foreach (IBXListener l in m_listeners.ToArray()) l.onAdLoadClosed();
        }

        public void OnWin()
        {
            Engine.Report("ad: win");
            foreach (IBXListener l in m_listeners.ToArray()) l.onAdWinClosed();
        }

        public void OnLose(bool show)
        {
            Engine.Report("ad: lose");
            foreach (IBXListener l in m_listeners.ToArray()) l.onAdLoseClosed();
        }

        public void EnterGame() { Engine.Report("ad: enter game"); }

        public void ExitGame() { Engine.Report("ad: exit game"); }

        public void OnCustomEvent() { Engine.Report("ad: custom event"); }

        public bool isConsentAccepted() { return PlayerPrefs.GetInt("ads consent", 1) == 1; }

        public void saveConsentAccepted(bool accepted)
        {
            PlayerPrefs.SetInt("ads consent", accepted ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
