/*
 * Startup object that survives scene loads and sets up services once in Awake. It runs the
 * Firebase dependency check and enables analytics on success, registers one in-app purchase
 * product, and initialises ads on Android and iPhone. On quit it saves PlayerPrefs and, outside
 * the editor, kills its own process.
 */
using System;
using Firebase;
using Firebase.Analytics;
using UnityEngine;

public class MainSystem : MonoBehaviour
{
    void Awake()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
        SetServices();
    }

    private void OnApplicationQuit()
    {
        // Settings are saved before the process ends; the editor's own process is left running.
        PlayerPrefs.Save();
        if (!Application.isEditor)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    void SetServices()
    {
        // The continuation runs when the asynchronous check finishes, possibly on another thread,
        // so Awake does not wait for it.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available) {
                Debug.Log("Firebase.DependencyStatus.Available");
                Debug.Log("Enabling data collection.");
                Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            } else {
                Debug.LogError(System.String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });

		// The iPhone build uses a different product ID from other platforms, and the product is
		// registered as non-consumable.
		string productID = "remove_ads";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			productID = "remove_ad";
		}

		var product = new UIAPProductData(productID, UnityEngine.Purchasing.ProductType.NonConsumable);
        UIAP.instance.Init(new UIAPProductData[] { product });
        // Ads are initialised only on Android and iPhone players; other platforms, including the
        // editor, skip this.
        if (Application.platform == RuntimePlatform.Android)
        {
            UAds.instance.Init("YOUR_ANDROID_ADS_GAME_ID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UAds.instance.Init("YOUR_IOS_ADS_GAME_ID");
        }
	}
}
