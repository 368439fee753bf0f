using UnityEngine;

namespace Com.ValvaNex.Plugin.Android
{
    /// <summary>
    /// Shows an Android toast on the UI thread; elsewhere the text goes to the log.
    /// </summary>
    public class Toast
    {
        public static void Show(string text)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                Debug.Log("Toast: " + text);
                return;
            }

            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (var toastClass = new AndroidJavaClass("android.widget.Toast"))
                    {
                        var toast = toastClass.CallStatic<AndroidJavaObject>("makeText", activity, text, 0);
                        toast.Call("show");
                    }
                }));
            }
        }
    }
}
