/*
 * Keeps this object alive across scene loads and, on start, initializes Unity Ads where the
 * platform supports it, then the Facebook SDK.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class InitGlobals : MonoBehaviour {

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);

        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }
        else
        {
            Debug.Log("Platform not supported");
        }

        FB.Init(null, "YOUR_FACEBOOK_APP_ID", true, true, true, false, true, null, null);
    }

	// Update is called once per frame
	void Update () {

	}
}
