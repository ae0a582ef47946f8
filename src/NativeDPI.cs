using UnityEngine;
using UnityEngine.Purchasing;


public class NativeDPI : MonoBehaviour
{
#if UNITY_IOS
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern float GetDpi();
#endif

    private float dpi = 0;

    public float GetDPI()
    {
        if (dpi != 0)
        {
            return dpi;
        }
        else
        {
#if UNITY_EDITOR
            dpi = 450f;
#elif UNITY_IOS
            dpi = GetDpi();
#elif UNITY_ANDROID
		try{
			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject metrics = new AndroidJavaObject ("android.util.DisplayMetrics");

			currentActivity.Call<AndroidJavaObject> ("getWindowManager").Call<AndroidJavaObject> ("getDefaultDisplay").Call ("getMetrics", metrics);
         	dpi =  (metrics.Get<float> ("xdpi") + metrics.Get<float> ("ydpi")) * 0.5f;
		}catch (System.Exception error){
			Debug.Log(error.Message);
			dpi = 450f;
		}
#endif
            return dpi;
        }
    }
}
