/*
 * Shows an AdMob interstitial behind a callback, guarded by three counters kept in searer.txt
 * under the persistent data path. Awake creates the interstitial and hooks its load, failure and
 * close events. Show asks CheckBug whether to try; if so it stores the callback and starts a load,
 * otherwise it runs the callback at once. Update displays the loaded ad while a callback waits.
 * The close or load-failure handler then runs and clears that callback.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class Admob : MonoBehaviour
{
	public delegate void OnFinish();
	public static GoogleAnalyticsV3 googleAnalytics;
		
	public GoogleAnalyticsV3 googleAnalytics2;

	private static OnFinish		m_callback = null;
	private static bool			m_show = false;
	/// <summary>
	/// Read, alternated and persisted by CheckBug; Update sets it to 0 once an ad is displayed.
	/// </summary>
	private static int			m_curFailCnt = 0;
	/// <summary>
	/// Count of displayed ads, stored in the file's second line.
	/// </summary>
	private static int			m_showCnt = 0;
	/// <summary>
	/// Count of Show calls that reached CheckBug, stored in the file's third line.
	/// </summary>
	private static int			m_tryCnt = 0;

    private static InterstitialAd m_interstitial = null;

	// Use this for initialization
	void Awake ()
	{
		print ("Awake");
		googleAnalytics = googleAnalytics2;
		Init ();
	}

	void Start ()
	{
		print ("Start");
	}
	
	private static void Init ()
	{
		print ("Init");
        googleAnalytics.LogEvent("Admob", "Debug", "Init", 0L);
		try {
			m_interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
			m_interstitial.AdFailedToLoad += HandleAdFailedToLoad;
			m_interstitial.AdLoaded += HandleAdLoaded;
			m_interstitial.AdClosed += HandleAdClosed;			
		}
		catch (Exception e) {
            googleAnalytics.LogEvent("Admob", "Debug", "Init Failed", 0L);
			print ("Init Exception=" + e.Message);
		}
	}
		
	private static void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
	{
		if (m_callback != null) {
			m_callback();
		}
		m_callback = null;
        googleAnalytics.LogEvent("Admob", "Debug", "Load Failed", 0L);
	}
		
	private static void HandleAdLoaded (object sender, EventArgs e)
	{
        googleAnalytics.LogEvent("Admob", "Debug", "Loaded", 0L);
	}
		
	private static void HandleAdClosed (object sender, EventArgs e)
	{
		print ("Closed");
		if (m_callback != null) {
			m_callback();
		}
		m_callback = null;
        googleAnalytics.LogEvent("Admob", "Debug", "Closed", 0L);
		print ("Closed end");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_callback != null && m_interstitial != null && m_interstitial.IsLoaded ()) {
			m_interstitial.Show ();
			// Show resets m_show before each load, so this block counts one display per Show
			// request even though m_interstitial.Show is called again on every frame while the
			// callback is pending.
			if (! m_show) {
				m_show = true;
                googleAnalytics.LogEvent("Admob", "Debug", "Update Show", 0L);
				m_curFailCnt = 0;
				m_showCnt++;
				WriteBugStat ();
			}
		}
	}

	void OnGUI ()
	{
	}

	public static void Show (OnFinish callback)
	{
		if (! CheckBug ()) {
			// The callback runs synchronously without an ad, and m_callback is left as it was.
			callback ();
		} else {
			m_callback = callback;

	        googleAnalytics.LogEvent("Admob", "Debug", "Show", 0L);

			try {
				// Create an empty ad request.
				AdRequest request = new AdRequest.Builder ().Build ();
				m_show = false;
				m_interstitial.LoadAd (request);
			} catch (Exception e) {
				print ("Show Exception=" + e.Message);
		        googleAnalytics.LogEvent("Admob", "Debug", "Show failed", 0L);
				// m_callback holds the callback just stored, so the caller still continues when
				// the load call throws.
				m_callback();
			}
		}
	}

	/// <summary>
	/// Trace: a stored value of 0 allows the attempt and saves 1. If an ad is then displayed,
	/// Update saves 0 again. If no display happens, the next call reads 1, refuses, and saves 0, so
	/// the call after that tries again.
	/// </summary>
	private static bool CheckBug ()
	{
		ReadBugStat ();

		bool ret = true;

		if (0 < m_curFailCnt) {
			ret = false;
			m_curFailCnt = 0;
			googleAnalytics.LogEvent("Admob", "Debug", "CheckBug failed", 0L);
		} else {
			m_curFailCnt ++;
		}
		m_tryCnt++;
		WriteBugStat ();

		return ret;
	}

	private static void ReadBugStat ()
	{
		try {
			string path = Application.persistentDataPath;
			// Expects three integer lines in the order WriteBugStat writes them. A missing file or
			// bad line is caught and printed, and counters not yet read keep their in-memory
			// values.
			using (System.IO.StreamReader file = System.IO.File.OpenText (path + "/searer.txt")) {
				m_curFailCnt = int.Parse (file.ReadLine());
				m_showCnt = int.Parse (file.ReadLine());
				m_tryCnt = int.Parse (file.ReadLine());
			}
		} catch (Exception e) {
			print (e.Message);
		}
	}
	
	private static void WriteBugStat ()
	{
		try {
			string path = Application.persistentDataPath;
			// This StreamWriter constructor overwrites any existing file, so each write leaves
			// only the three current counters.
			System.IO.StreamWriter file = new System.IO.StreamWriter (path + "/searer.txt");
			
			file.WriteLine (m_curFailCnt);
			file.WriteLine (m_showCnt);
			file.WriteLine (m_tryCnt);
			
			file.Flush ();
			file.Close ();
		} catch (Exception e) {
			print (e.Message);
		}
		print ("WriteBugStat " + m_curFailCnt + " / " + m_showCnt + " / " + m_tryCnt);
	}
}
