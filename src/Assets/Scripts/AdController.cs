/*
 * Registers itself as the shared static instance on Awake, initializes the ads service when the
 * platform supports it, and immediately tries to show an ad. ShowAd retries itself every half
 * second while no ad is ready, and stops once an ad has been shown.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class AdController : MonoBehaviour
{

	public static AdController Instance;

	int numberOfTimesTried;
	bool adShown;

	// Use this for initialization
	void Awake()
    {
        numberOfTimesTried = 0;
        Instance = this;

        adShown = false;

        // Initialize the Ads service:
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize("YOUR_GAME_ID", false);
            ShowAd();
        }
        else
        {
            UnityEngine.Debug.Log("Platform not supported for ads");
        }
        
    }

    public void ShowAd()
    {
        numberOfTimesTried++;
        // Check if UnityAds ready before calling Show method:
        if (Advertisement.IsReady())
        {
            adShown = true;

            //Play ad
            var options = new ShowOptions();
            // The callback only logs the result and does not reset adShown.
            options.resultCallback = result => {
                Debug.Log(result.ToString());
                Debug.Log("Ad callback");
            };

            Advertisement.Show(null, options);

        }
        else if(!adShown && numberOfTimesTried < 7)
        {
            // The counter is incremented before this check, so calls one to six schedule a retry
            // and the seventh stops the chain.
            Invoke("ShowAd", 0.5f);
        }
    }
	
}
