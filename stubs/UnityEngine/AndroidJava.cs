// Stand-in for Unity's Android bridge and, behind it, the game's Java activity with its ad and analytics SDK.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)typeof(JavaActivity).GetMethod(methodName).Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        // "currentActivity" is the game's activity
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            return new T();
        }
    }

    // The Java side: answers go back through UnitySendMessage, as on a device
    public static class JavaActivity
    {
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(objectName);
            if (target != null)
            {
                target.SendMessage(methodName, message);
            }
        }

        // NO_AD_READY=1 makes every ad unready
        public static void isAdReady(string placement)
        {
            bool ready = Environment.GetEnvironmentVariable("NO_AD_READY") != "1";
            UnitySendMessage("UnityCallJava", ready ? "AdReady" : "AdNotReady", placement);
        }

        public static void openAd(string placement)
        {
            Console.WriteLine("ad: " + placement);
            // Rewarded placements report the reward once the ad has been watched
            if (placement == "dj_mfzs" || placement == "level_fail_mfzs")
            {
                UnitySendMessage("UnityCallJava", "AdReward", placement);
            }
        }

        public static void TJCustomEvent(string eventName)
        {
            Console.WriteLine("event: " + eventName);
        }

        public static bool isSupportExit()
        {
            return false;
        }

        public static void openExitGame()
        {
            Console.WriteLine("exit dialog");
        }
    }
}
