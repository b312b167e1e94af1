// Stand-in for the cross-promotion ad agent (Evmevan.APCP): an ad-less device, so the agent never
// connects and no ad or "more games" page is ever ready.
using System;

namespace Evmevan.APCP
{
    public class APCPAgent
    {
        private static APCPAgent s_instance;

        public static APCPAgent Instance
        {
            get { return s_instance; }
        }

        public static void createInstanceIfNeeded()
        {
            if (s_instance == null)
                s_instance = new APCPAgent();
        }

        public void setAutoCacheMoreGame(bool autoCache) { }
        public void initClient() { }
        public void connect(Action<bool> callback) { callback(false); }
        public bool isMoreGameReady() { return false; }
        public void cacheMoreGame() { }
        public void cacheAllInterstitials() { }
        public void showMoreGame(Action onClose) { }
        public bool showInterstitial(string id, Action onClose) { return false; }
    }
}
