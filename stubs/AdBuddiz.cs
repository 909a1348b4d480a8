// Stand-in for the AdBuddiz ad network's engine binding (AdBuddizBinding, AdBuddizManager): a cached ad is shown and the player closes it at once.
using System;

public static class AdBuddizBinding
{
    static bool m_cached = false;

    public static void SetAndroidPublisherKey(string publisherKey)
    {
    }

    public static void CacheAds()
    {
        m_cached = true;
        AdBuddizManager.Raise(AdBuddizManager.didCacheAd);
    }

    public static bool IsReadyToShowAd()
    {
        return m_cached;
    }

    /// <summary>
    /// Shows the cached ad, which the player closes.
    /// </summary>
    public static void ShowAd()
    {
        if (!m_cached) {
            return;
        }
        m_cached = false;
        AdBuddizManager.Raise(AdBuddizManager.didShowAd);
        AdBuddizManager.Raise(AdBuddizManager.didHideAd);
    }
}

public static class AdBuddizManager
{
    public static Action<string> didFailToShowAd;
    public static Action didCacheAd;
    public static Action didShowAd;
    public static Action didClick;
    public static Action didHideAd;

    internal static void Raise(Action handlers)
    {
        if (handlers != null) {
            handlers();
        }
    }
}
