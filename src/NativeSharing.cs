using UnityEngine;
#if UNITY_IOS
using System.Runtime.InteropServices;
#endif


public class NativeSharing : MonoBehaviour
{
#if UNITY_IOS
    public struct SocialSharingStruct
    {
        public string text;
        public string url;
        public string image;
        public string subject;
    }

    [DllImport("__Internal")] private static extern void showSocialSharing(ref SocialSharingStruct conf);
#endif

    public void ShareMessage(string subject, string message)
    {
#if UNITY_IOS
        ShareMessageIOS (subject, message);
#else
        ShareMessageAndroid(subject, message);
#endif
    }

    public void ShareImage(string path, string subject, string message)
    {
#if UNITY_IOS
        ShareImageIOS (path ,subject, message);
#else
        ShareImageAndroid(path, subject, message);
#endif
    }

    void ShareImageAndroid(string path, string subject, string message)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));


        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);

        currentActivity.Call("startActivity", chooser);
    }

    void ShareMessageAndroid(string subject, string message)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);

        currentActivity.Call("startActivity", chooser);
    }

#if UNITY_IOS
    void ShareMessageIOS (string subject, string message) {
        SocialSharingStruct conf = new SocialSharingStruct
        {
            text = message,
            url = "",
            image = "",
            subject = subject
        };

        showSocialSharing(ref conf);
    }

    void ShareImageIOS (string path, string subject, string message) {
        SocialSharingStruct conf = new SocialSharingStruct
        {
            text = message,
            url = "",
            image = path,
            subject = subject
        };

        showSocialSharing(ref conf);
    }
#endif
}
