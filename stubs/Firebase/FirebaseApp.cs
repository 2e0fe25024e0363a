// Stand-in for the Firebase Unity SDK core (Firebase.FirebaseApp).
// No Google services here: the dependency check answers Available at once, so the other
// Firebase stand-ins can be used.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public sealed class FirebaseApp : IDisposable
    {
        static FirebaseApp defaultInstance;
        public static FirebaseApp DefaultInstance => defaultInstance ??= new FirebaseApp();

        public void Dispose()
        {
            UnityEngine.Debug.Log("FirebaseApp.Dispose (stand-in)");
            if (defaultInstance == this) defaultInstance = null;
        }
    }
}
