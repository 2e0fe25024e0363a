// Stand-in for Firebase Storage (Firebase.Storage: FirebaseStorage, StorageReference, StorageProgress,
// DownloadState, StorageException). The storage server is a plain HTTP server on this machine:
// GetReferenceFromUrl("gs://bucket/path").GetFileAsync(localPath, ...) GETs
// <GAME_HTTP_BASE>/bucket/path (default base http://127.0.0.1:8080; an http(s) URL keeps its path and
// query) and writes the body to localPath, reporting progress as it goes. The task completes on a
// worker thread (as the SDK's do); it faults with a StorageException on a connection or HTTP error
// (HttpResultCode is the HTTP status, 0 for none) and is canceled through the token.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public sealed class StorageException : Exception
    {
        public int ErrorCode { get; }
        public int HttpResultCode { get; }
        public bool IsRecoverableException => false;
        internal StorageException(int errorCode, int httpResultCode, string message, Exception inner = null) : base(message, inner) { ErrorCode = errorCode; HttpResultCode = httpResultCode; }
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
        static readonly HttpClient client = new HttpClient();
        // -13000: the stand-in's one error code (unknown error).
        const int ErrorUnknown = -13000;
        readonly string url;
        internal StorageReference(string url) { this.url = url; }

        /// <summary>The URL under GAME_HTTP_BASE this reference downloads from; null when url is neither gs:// nor http(s).</summary>
        internal string HttpUrl
        {
            get
            {
                string b = UnityEngine.Application.httpBase;
                if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || u.Host.Length == 0) return null;
                if (u.Scheme == "gs") return b + "/" + u.Host + u.AbsolutePath;
                return u.Scheme == "http" || u.Scheme == "https" ? b + u.PathAndQuery : null;
            }
        }

        public Task GetFileAsync(string destinationFilePath, IProgress<DownloadState> progressHandler = null, CancellationToken cancelToken = default)
        {
            string source = HttpUrl;
            UnityEngine.Debug.Log("StorageReference.GetFileAsync " + url + " -> " + source);
            return Task.Run(async () =>
            {
                if (source == null) throw new StorageException(ErrorUnknown, 0, "Firebase Storage: not a storage URL: " + url);
                string part = destinationFilePath + ".part";
                int status = 0;
                try
                {
                    using (var res = await client.GetAsync(source, HttpCompletionOption.ResponseHeadersRead, cancelToken))
                    {
                        status = (int)res.StatusCode;
                        res.EnsureSuccessStatusCode();
                        var state = new DownloadState { TotalByteCount = res.Content.Headers.ContentLength ?? -1 };
                        using (var input = await res.Content.ReadAsStreamAsync(cancelToken))
                        using (var output = File.Create(part))
                        {
                            var buffer = new byte[81920];
                            int n;
                            while ((n = await input.ReadAsync(buffer, 0, buffer.Length, cancelToken)) > 0)
                            {
                                output.Write(buffer, 0, n);
                                state.BytesTransferred += n;
                                progressHandler?.Report(state);
                            }
                        }
                    }
                    File.Move(part, destinationFilePath, true);
                }
                catch (Exception e) when (!(e is OperationCanceledException && cancelToken.IsCancellationRequested))
                {
                    File.Delete(part);
                    throw new StorageException(ErrorUnknown, status, "Firebase Storage: download of " + url + " failed: " + e.Message, e);
                }
                catch (OperationCanceledException)
                {
                    File.Delete(part);
                    throw;
                }
            }, cancelToken);
        }
    }

    public sealed class FirebaseStorage
    {
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();
        public StorageReference GetReferenceFromUrl(string fullUrl) => new StorageReference(fullUrl);
    }
}
