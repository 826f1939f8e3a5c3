/*
 * Opens the game's social, support, store and credit pages on the device. UrlClick and
 * UrlClickCredits pick a coroutine by name or by index and run it on Coroutiner's instance.
 * LoadAllUrls builds each ServerString lazily from a config key and a compiled-in default. Most
 * page openers try an app deep link first, wait two seconds, and open the web address only if
 * leftApp is still false. Instagram instead asks Android's package manager for the app and falls
 * back at once. Several openers also set a persisted liked or rated flag on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SocialManager
{
	/// <summary>
	/// Cleared before each deep link and checked after the wait. If it is set to true during that
	/// window, the web fallback is skipped. It is reset afterwards so the next attempt starts
	/// clean.
	/// </summary>
	public static bool leftApp;

    /// <summary>
    /// These constants are the defaults handed to the ServerStrings in LoadAllUrls. The openers
    /// read the ServerString content, while the templates and LaunchInstagram's app link are used
    /// directly.
    /// </summary>
    public const string platonicWeb = "http://www.examplestudio.example/support.html";
    public const string downloadWeb = "http://www.examplestudio.example/kawaiikitchen.html";
    public const string platonicStore = "https://play.google.com/store/apps/developer?id=Example+Studio";
	public const string gameUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.kawaiikitchen";
    public const string twitterWeb = "https://www.twitter.com/ExampleStudio/";
    public const string facebookWeb = "https://www.facebook.com/000000000000000/";
	public const string instagramWeb = "https://www.instagram.com/examplestudio_/";
    public const string youtubeWeb = "https://www.youtube.com/c/examplestudio";

	/// <summary>
	/// Credit handles, looked up by index through GetTag.
	/// </summary>
	public const string twitterValeria = "credit_handle_a";
    public const string instagramCarolina = "credit_handle_b";
    public const string instagramNatalia = "credit_handle_c";
    public const string twitterAlvaro = "credit_handle_d";
    public const string twitterSandra = "credit_handle_e";
    public const string twitterGuille = "credit_handle_f";
    public const string twitterJesus = "credit_handle_g";

    /// <summary>
    /// The templates take a handle appended directly to their end.
    /// </summary>
    public const string twitterApp = "twitter:///user?screen_name=ExampleStudio";
    public const string twitterAppTemplate = "twitter:///user?screen_name=";
    public const string twitterWebTemplate = "https://www.twitter.com/";
    public const string instagramWebTemplate = "https://www.instagram.com/";
	public const string facebookApp = "fb://page/000000000000000";
	public const string instagramApp = "http://instagram.com/_u/examplestudio_";
    public const string instagramAppTemplate = "http://instagram.com/_u/";

	public const string happyhopUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.hop";
	public const string sailorCatsUrl = "https://play.google.com/store/apps/details?id=com.examplestudio.sailorcats";

	private static CloudState lastCloud;

	/// <summary>
	/// Only device reachability decides the state, so just these two values are produced.
	/// </summary>
	public enum CloudState {
		AllOk,
		NoInternet,
	}

	static private ServerString r_facebookApp;
	static private ServerString r_facebookWeb;
	static private ServerString r_twitterApp;
	static private ServerString r_twitterWeb;
	static private ServerString r_instagramApp;
	static private ServerString r_instagramWeb;
	static private ServerString r_platonicWeb;
	static private ServerString r_gameUrl;
	static private ServerString r_youtubeWeb;
    static private ServerString r_twitterValeria;
    static private ServerString r_instagramCarolina;
    static private ServerString r_instagramNatalia;
    static private ServerString r_twitterAlvaro;
    static private ServerString r_twitterSandra;
    static private ServerString r_twitterGuille;
    static private ServerString r_twitterJesus;
    public static ServerString r_downloadWeb;

	/// <summary>
	/// NoInternet is returned only when Unity reports no reachability at all. Any carrier or local
	/// network connection counts as AllOk, whether or not a server answers.
	/// </summary>
	static public CloudState GetCloudState()
	{
		if( Application.internetReachability==NetworkReachability.NotReachable ){
			return CloudState.NoInternet;
		}

		return CloudState.AllOk;
    }

    public static void UrlClick( string socialApp )
    {
	    // A name that matches none of the cases leaves this null, so a warning is logged and
	    // nothing starts.
	    IEnumerator myFunction = null;
		if(socialApp == "twitter"){
			myFunction = OpenTwitterPage();
		}
		else if(socialApp == "facebook"){
			myFunction = OpenFacebookPage();
		}
		else if(socialApp == "instagram"){
			myFunction = OpenInstagramPage();
		}
		else if(socialApp == "web"){
			myFunction = OpenWebPage();
		}
		else if(socialApp == "rate"){
			myFunction = OpenRatePage();
		}
		if(socialApp == "youtube"){ 
			myFunction = OpenYoutubePage();
		} 

		if(myFunction != null){
			// A static class cannot start coroutines itself, so they run on Coroutiner.Instance.
			Coroutiner.Instance.StartCoroutine( myFunction ) ;
		}else{
			Debug.LogWarning("No such social app found: " + socialApp);
		}
    }

    public static void UrlClickCredits(int index)
    {
        IEnumerator myFunction = null;
        // Indices 1 and 2 are Instagram handles and every other index is a Twitter handle. For
        // example, index 4 opens a Twitter profile for the handle from GetTag(4).
        if (index == 1 || index == 2)
        {
            myFunction = OpenInstagramPageCredits(GetTag(index));
        }
        else
        {
            myFunction = OpenTwitterPageCredits(GetTag(index));
        }
        if (myFunction != null)
        {
            Coroutiner.Instance.StartCoroutine(myFunction);
        }
        else
        {
            Debug.LogWarning("No such social index found: " + index);
        }
    }

    /// <summary>
    /// Loads the URLs if needed, then maps indices 0 to 6 to their handles. Any other index falls
    /// back to the index 0 handle.
    /// </summary>
    public static string GetTag(int index)
    {
        SocialManager.LoadAllUrls();
        switch (index)
        {
            case 0:
                return r_twitterValeria.content;
            case 1:
                return r_instagramCarolina.content;
            case 2:
                return r_instagramNatalia.content;
            case 3:
                return r_twitterAlvaro.content;
            case 4:
                return r_twitterSandra.content;
            case 5:
                return r_twitterGuille.content;
            case 6:
                return r_twitterJesus.content;
            default:
                return r_twitterValeria.content;
        }
    }

	static public void LoadAllUrls()
	{
		// All the ServerStrings are assigned together, so this one null check guards them all, and
		// later calls do nothing.
		if(r_facebookApp == null){
			r_facebookApp = new ServerString("facebookApp", facebookApp, ServerConfigs.ProviderType.Any);
			r_facebookWeb = new ServerString("facebookWeb", facebookWeb, ServerConfigs.ProviderType.Any);
			r_twitterApp = new ServerString("twitterApp", twitterApp, ServerConfigs.ProviderType.Any);
			r_twitterWeb = new ServerString("twitterWeb", twitterWeb, ServerConfigs.ProviderType.Any);
			r_instagramApp = new ServerString("instagramApp", instagramApp, ServerConfigs.ProviderType.Any);
			r_instagramWeb = new ServerString("instagramWeb", instagramWeb, ServerConfigs.ProviderType.Any);
			r_platonicWeb = new ServerString("platonicWeb", platonicWeb, ServerConfigs.ProviderType.Any);
			r_gameUrl = new ServerString("gameUrl", gameUrl, ServerConfigs.ProviderType.Any);
			r_youtubeWeb = new ServerString("youtubeWeb", youtubeWeb, ServerConfigs.ProviderType.Any);
            r_twitterValeria = new ServerString("twitterCreditA", twitterValeria, ServerConfigs.ProviderType.Any);
            r_instagramCarolina = new ServerString("instagramCreditB", instagramCarolina, ServerConfigs.ProviderType.Any);
            r_instagramNatalia = new ServerString("instagramCreditC", instagramNatalia, ServerConfigs.ProviderType.Any);
            r_twitterAlvaro = new ServerString("twitterCreditD", twitterAlvaro, ServerConfigs.ProviderType.Any);
            r_twitterSandra = new ServerString("twitterCreditE", twitterSandra, ServerConfigs.ProviderType.Any);
            r_twitterGuille = new ServerString("twitterCreditF", twitterGuille, ServerConfigs.ProviderType.Any);
            r_twitterJesus = new ServerString("twitterCreditG", twitterJesus, ServerConfigs.ProviderType.Any);
            r_downloadWeb = new ServerString("downloadWeb", downloadWeb, ServerConfigs.ProviderType.Any);
        }
	}
	
	static private IEnumerator OpenFacebookPage()
    {
        LoadAllUrls();

		// The persisted flag is written only the first time, so repeat visits cause no further
		// saves.
		if(!GeneralStats.wasFacebookLiked.content){
			GeneralStats.wasFacebookLiked.SetValue(true);
		}

        leftApp = false;

		Application.OpenURL( r_facebookApp.content );

		// The two-second wait gives the deep link time to switch apps before deciding whether to
		// fall back.
		yield return new WaitForSeconds( 2 );

		if (!leftApp) { 
			Application.OpenURL(r_facebookWeb.content); 
		} 

		leftApp = false;
	} 

    static private IEnumerator OpenTwitterPageCredits(string twitter)
    {
        LoadAllUrls();

        leftApp = false;
        // The handle is appended to the app template here and to the web template for the
        // fallback.
        Application.OpenURL( twitterAppTemplate + twitter);

        yield return new WaitForSeconds(2);

        if (!leftApp)
        {
            Application.OpenURL(twitterWebTemplate + twitter);
        }

        leftApp = false;
    }

    static private IEnumerator OpenTwitterPage() 
    {
        LoadAllUrls();

		if(!GeneralStats.wasTwitterLiked.content){
			GeneralStats.wasTwitterLiked.SetValue(true);
		}

        leftApp = false;
        Application.OpenURL( r_twitterApp.content );

        yield return new WaitForSeconds(2);

        if (!leftApp)
        {
			Application.OpenURL( r_twitterWeb.content );
		}

        leftApp = false;
	}

	static private IEnumerator OpenYoutubePage() 
    {
        LoadAllUrls();

		if(!GeneralStats.wasYoutubeLiked.content){
			GeneralStats.wasYoutubeLiked.SetValue(true);
		}

        leftApp = false;

		Application.OpenURL( r_youtubeWeb.content );

        yield return new WaitForSeconds(2);

        if (!leftApp)
        {
			Application.OpenURL( r_youtubeWeb.content );
		}

        leftApp = false;
	}

    static private IEnumerator OpenInstagramPage()
    {
        LoadAllUrls();

		if(!GeneralStats.wasInstagramLiked.content){
			GeneralStats.wasInstagramLiked.SetValue(true);
		}

        leftApp = false;
		// LaunchInstagram returns true when it started the app, so false sends the user to the web
		// page immediately, without a wait.
		leftApp = LaunchInstagram();

		if( !leftApp ) {
			Application.OpenURL( r_instagramWeb.content );
		}

        leftApp = false;
        yield break;
    }

    static private IEnumerator OpenInstagramPageCredits(string instagram)
    {
        leftApp = false;
		// This credits opener sets no flag and skips LoadAllUrls, because it builds both addresses
		// from templates.
		leftApp = LaunchInstagramCredits(instagram);

		if( !leftApp ) {
			Application.OpenURL(instagramWebTemplate + instagram);
		}

        leftApp = false;
        yield break;
    }

    static private IEnumerator OpenWebPage()
    {
        LoadAllUrls();

        Application.OpenURL( r_platonicWeb.content );
		yield break;
	}

	static private IEnumerator OpenRatePage()
    {
		LoadAllUrls();
		
		// Marks that the store page was opened for rating, once, before opening it.
		if( !GeneralStats.wasRateMade.content ) {
			GeneralStats.wasRateMade.SetValue( true );
		}

		Application.OpenURL( r_gameUrl.content );

		yield break;
	}

	/// <summary>
	/// Takes the current activity from UnityPlayer and asks the package manager for the Instagram
	/// package's launch intent. It then turns that intent into a view action for the profile link
	/// and starts it. Any exception while building the intent sets error, so nothing starts and
	/// false is returned. It relies on Android Java classes.
	/// </summary>
	static public bool LaunchInstagram()
	{
		bool error = false;
		string uri=instagramApp;
		string packageName="com.instagram.android";

		AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

		try
		{
			AndroidJavaObject parsedUri = uriClass.CallStatic<AndroidJavaObject>("parse", new object[] { uri });
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[] { packageName });
			launchIntent.Call<AndroidJavaObject>("setAction", new object[] { intentClass.GetStatic<string>("ACTION_VIEW") });
			launchIntent.Call<AndroidJavaObject>("setData", new object[] { parsedUri });
		}
		catch (System.Exception)
		{
			error=true;
		}
		if (!error)
			currentActivity.Call("startActivity", new object[] { launchIntent } );
		else
			Debug.Log("app not found");

        // These releases free the Java references. The null-conditional calls cover a launch
        // intent that was never obtained.
        unityPlayerClass?.Dispose();
        currentActivity?.Dispose();
        packageManager?.Dispose();
        launchIntent?.Dispose();

        return !error;
    }

    /// <summary>
    /// Same flow as LaunchInstagram, but the link is the app template followed by the given handle.
    /// </summary>
    static public bool LaunchInstagramCredits(string instagram)
    {
        bool error = false;
        string uri = instagramAppTemplate + instagram;
        string packageName = "com.instagram.android";

        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

        try
        {
            AndroidJavaObject parsedUri = uriClass.CallStatic<AndroidJavaObject>("parse", new object[] { uri });
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[] { packageName });
            launchIntent.Call<AndroidJavaObject>("setAction", new object[] { intentClass.GetStatic<string>("ACTION_VIEW") });
            launchIntent.Call<AndroidJavaObject>("setData", new object[] { parsedUri });
        }
        catch (System.Exception)
        {
            error = true;
        }
        if (!error)
            currentActivity.Call("startActivity", new object[] { launchIntent });
        else
            Debug.Log("app not found");

        unityPlayerClass?.Dispose();
        currentActivity?.Dispose();
        packageManager?.Dispose();
        launchIntent?.Dispose();

        return !error;
    }
}
