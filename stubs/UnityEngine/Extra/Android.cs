// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy) and
// Handheld with AndroidActivityIndicatorStyle. There is no device and no Java VM: each call is
// logged, nothing is run, calls returning a value give default(T) (an inert
// AndroidJavaObject where a Java object is asked for), and nothing throws. Static fields set are
// kept for the channel billing (org.roid.hms.billing.HMSBillingManager.payNew), which answers every
// purchase unpaid: on the next frame it sends "fail:<iap>" to the object and method named in
// org.roid.purchase.PurchaseHelper's purchaseObject and purchaseFunction, as UnitySendMessage would.
namespace UnityEngine
{
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { Debug.Log("Handheld.SetActivityIndicatorStyle(" + style + ")"); }
		public static void StartActivityIndicator() { Debug.Log("Handheld.StartActivityIndicator()"); }
		public static void StopActivityIndicator() { Debug.Log("Handheld.StopActivityIndicator()"); }
	}

	public class AndroidJavaObject : System.IDisposable
	{
		protected readonly string className;
		static readonly System.Collections.Generic.Dictionary<string, object> s_statics = new System.Collections.Generic.Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (!(this is AndroidJavaClass)) Log("new", args);
		}

		protected void Log(string what, object[] args)
		{
			Debug.Log(string.Format("AndroidJava {0}.{1}({2}) : no Java VM, ignored", className, what, args == null ? "" : string.Join(", ", args)));
		}

		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Inert<T>(methodName); }
		public void CallStatic(string methodName, params object[] args)
		{
			Log(methodName, args);
			if (className == "org.roid.hms.billing.HMSBillingManager" && methodName == "payNew")
			{
				s_statics.TryGetValue("org.roid.purchase.PurchaseHelper.purchaseObject", out var target);
				s_statics.TryGetValue("org.roid.purchase.PurchaseHelper.purchaseFunction", out var method);
				string failure = "fail:" + args[0];
				Debug.Log("HMSBillingManager.payNew (stand-in) " + args[0] + ": unpaid, answered to " + target + "." + method);
				EngineHost.Post(() => GameObject.Find(target as string)?.SendMessage(method as string, failure));
			}
		}
		public T GetStatic<T>(string fieldName) { Log("get " + fieldName, null); return Inert<T>(fieldName); }

		// A Java object asked for is an inert one of its own, so that calls on it are logged too.
		T Inert<T>(string name) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + name) : default(T); }
		public void SetStatic<T>(string fieldName, T val) { Log("set " + fieldName, new object[] { val }); s_statics[className + "." + fieldName] = val; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>A C# object standing for a Java interface; with no Java VM it is never called back.</summary>
	public class AndroidJavaProxy
	{
		public readonly string javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
	}
}
