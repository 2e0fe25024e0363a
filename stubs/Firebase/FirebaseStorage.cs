// Stand-in for Firebase Storage (Firebase.Storage: FirebaseStorage, StorageReference, StorageProgress,
// DownloadState, StorageException). No server here: a download task faults with a StorageException.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public sealed class StorageException : Exception
    {
        public int ErrorCode { get; }
        public int HttpResultCode { get; }
        public bool IsRecoverableException => false;
        internal StorageException(int errorCode, int httpResultCode, string message) : base(message) { ErrorCode = errorCode; HttpResultCode = httpResultCode; }
    }

    public sealed class DownloadState
    {
        public long BytesTransferred { get; internal set; }
        public long TotalByteCount { get; internal set; } = -1;
    }

    public class StorageProgress<T> : IProgress<T>
    {
        readonly Action<T> handler;
        public StorageProgress(Action<T> handler) { this.handler = handler; }
        public void Report(T value) => handler?.Invoke(value);
    }

    public sealed class StorageReference
    {
        readonly string url;
        internal StorageReference(string url) { this.url = url; }

        public Task GetFileAsync(string destinationFilePath, IProgress<DownloadState> progressHandler = null, CancellationToken cancelToken = default)
        {
            UnityEngine.Debug.Log("StorageReference.GetFileAsync " + url + ": no server");
            // -13000 is the SDK's "unknown" error code; 0: no HTTP answer.
            return Task.FromException(new StorageException(-13000, 0, "Firebase Storage: no server to download " + url));
        }
    }

    public sealed class FirebaseStorage
    {
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();
        public StorageReference GetReferenceFromUrl(string fullUrl) => new StorageReference(fullUrl);
    }
}
