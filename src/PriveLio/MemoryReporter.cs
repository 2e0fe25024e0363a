/*
 * Registers one instance as a Java listener on the Android application object and logs each
 * memory-trim callback, showing the reported usage against SystemInfo.systemMemorySize.
 */
using UnityEngine;

namespace PriveLio
{
    public class MemoryReporter : AndroidJavaProxy
    {
        /// <summary>
        /// Holds the single registered instance so that later calls do not register it twice.
        /// </summary>
        private static MemoryReporter instance;

        public MemoryReporter() : base("com.privelio.privelioext.MemoryListener")
        {

        }
        public static void StartReporting() {
            if (instance == null)
            {
                instance = new MemoryReporter();

                // Needs the Android player and its current activity, and the application object
                // must expose SetListener.
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject application = activity.Call<AndroidJavaObject>("getApplication");

                application.Call("SetListener", instance);
            }
            else {
                Debug.LogWarning("MemoryReporter aleady running...");
            }
        }

        /// <summary>
        /// Called from Java through the proxy, so its name and parameters must match the listener
        /// interface.
        /// </summary>
        public void onTrimMemory(int level, string pss)
        {
            // For example, pss "350" on a 3000 MB device gives "350/3000".
            string usageMemory = string.Format("{0}/{1}", pss, SystemInfo.systemMemorySize);

            switch (level)
            {
                case 5:
                case 10:
                case 15:
                case 80:
                    break;
            }

            Debug.Log(string.Format("MemoryReporter.OnTrimMemory({0}) : {1}mb", level, usageMemory));
        }
    }

}
