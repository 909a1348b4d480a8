/*
 * Shows an AdBuddiz interstitial when asked and runs a callback once it is hidden or fails to
 * show. Show only stores the callback. Update polls each frame and calls ShowAd once the SDK
 * reports an ad ready. The hide and fail listeners run the callback, clear it and reset the shown
 * flag. Awake copies the inspector-assigned analytics object into the static field that the static
 * Show and all listeners log through, so Awake must run before Show.
 */
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute {
	public MonoPInvokeCallbackAttribute(System.Type type) { }
}

public class Adbuddiz : MonoBehaviour
{
	public delegate void OnFinish();

	public static GoogleAnalyticsV3 googleAnalytics = null;
	public GoogleAnalyticsV3 googleAnalytics2;

	/// <summary>
	/// Non-null means an ad is wanted. It is run at most once, by DidHideAd or DidFailToShowAd, and
	/// cleared there.
	/// </summary>
	private static OnFinish	m_callback = null;
	/// <summary>
	/// True from the ShowAd call until the hide or fail event, so Update does not call ShowAd again
	/// on later frames while the ad is up.
	/// </summary>
	private static bool		m_show = false;
	
	// Use this for initialization
	void Awake ()
	{
		print ("Awake");
		googleAnalytics = googleAnalytics2;
	}
	
	void Start ()
	{
		googleAnalytics.LogScreen ("Adbuddiz Start");
		googleAnalytics.LogEvent ("Adbuddiz", "Debug", "Start", 0);
		print ("Start");
		AdBuddizBinding.SetAndroidPublisherKey ("YOUR_ADBUDDIZ_PUBLISHER_KEY");
		
		// The publisher key is set before caching so the SDK fetches ads under it.
		AdBuddizBinding.CacheAds ();
		
		AdBuddizManager.didFailToShowAd += DidFailToShowAd;
		AdBuddizManager.didCacheAd += DidCacheAd;
		AdBuddizManager.didShowAd += DidShowAd;
		AdBuddizManager.didClick += DidClick;
		AdBuddizManager.didHideAd += DidHideAd;
	}

	void Update ()
	{
		// All three conditions must hold. Otherwise the check simply repeats next frame, so a Show
		// issued before an ad is cached waits until one is.
		if (m_callback != null && ! m_show && AdBuddizBinding.IsReadyToShowAd ()) {
			print ("Update");
			m_show = true;
			googleAnalytics.LogScreen ("Adbuddiz Update Show");
			googleAnalytics.LogEvent ("Adbuddiz", "Debug", "Update Show", 0);
			AdBuddizBinding.ShowAd ();
		}
	}
	
	public static void Show (OnFinish callback)
	{
		print ("Show");
		// Nothing is displayed here; the next ready Update does that. Calling Show again before
		// the ad ends replaces the earlier callback, which then never runs.
		m_callback = callback;
		googleAnalytics.LogScreen ("Adbuddiz Show");
		googleAnalytics.LogEvent ("Adbuddiz", "Debug", "Show", 0);
	}
		
	// Listeners
	// The following functions will be called on various AdBuddiz activity events
	
	private void DidFailToShowAd (string adBuddizError)
	{
		print("DidFailToShowAd Error:" + adBuddizError);
		googleAnalytics.LogScreen ("Adbuddiz Did Fail");
		googleAnalytics.LogEvent ("Adbuddiz", "Debug", "Did Fail", 0);
		// Clearing after the call means a later hide or fail event cannot run it twice. Resetting
		// m_show lets the next Show display again.
		if (m_callback != null) {
			m_callback();
			m_callback = null;
		}
		m_show = false;
	}
	
	private void DidCacheAd ()
	{
		print ("DidCacheAd");
		googleAnalytics.LogScreen ("Adbuddiz Did Cache");
		googleAnalytics.LogEvent ("Adbuddiz", "Debug", "Did Cache", 0);
	}
	
	private void DidShowAd ()
	{
		print ("DidShowAd");
		googleAnalytics.LogScreen("Adbuddiz Did Show");
		googleAnalytics.LogEvent("Adbuddiz", "Debug", "Did Show", 0);
	}

	private void DidClick ()
	{
		print ("DidClick");
		googleAnalytics.LogScreen("Adbuddiz Did Click");
		googleAnalytics.LogEvent("Adbuddiz", "Debug", "Did Click", 0);
	}

	private void DidHideAd ()
	{
		print ("DidHideAd");
		googleAnalytics.LogScreen ("Adbuddiz Did Hide");
		googleAnalytics.LogEvent ("Adbuddiz", "Debug", "Did Hide", 0);
		if (m_callback != null) {
			m_callback();
			m_callback = null;
		}
		m_show = false;
	}
}
