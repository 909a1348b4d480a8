// Stand-in for Google Mobile Ads' interstitial (InterstitialAd, AdRequest, AdSize, AdFailedToLoadEventArgs): every request loads, and the player closes the shown ad at once.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        bool m_loaded = false;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            m_loaded = true;
            if (AdLoaded != null) {
                AdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return m_loaded;
        }

        /// <summary>
        /// Shows the loaded ad, which the player closes.
        /// </summary>
        public void Show()
        {
            m_loaded = false;
            if (AdClosed != null) {
                AdClosed(this, EventArgs.Empty);
            }
        }
    }
}
