// Stand-in for the Addressables package (UnityEngine.AddressableAssets and UnityEngine.ResourceManagement):
// assets load at once as the stand-in's placeholders or assets/ JSON, scenes go to the host's scene table,
// and labels, sizes and downloads complete at once with nothing to fetch. Not the package's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct DownloadStatus
    {
        public long TotalBytes;
        public long DownloadedBytes;
    }

    /// <summary>The state shared by every copy of a handle; Completed handlers wait here until it ends.</summary>
    internal sealed class Operation
    {
        internal object result;
        internal AsyncOperationStatus status;
        internal Exception error;
        Action completed;

        internal static Operation Done(object result) { var op = new Operation(); op.Finish(result, AsyncOperationStatus.Succeeded, null); return op; }
        internal void Finish(object r, AsyncOperationStatus s, Exception e)
        {
            result = r; status = s; error = e;
            var c = completed; completed = null;
            c?.Invoke();
        }
        internal void OnDone(Action a) { if (status != AsyncOperationStatus.None) a(); else completed += a; }
    }

    /// <summary>A handle a coroutine can wait on with yield return: MoveNext holds until IsDone.</summary>
    public struct AsyncOperationHandle<T> : IEnumerator
    {
        internal readonly Operation op;
        internal AsyncOperationHandle(Operation op) { this.op = op; }

        public bool IsValid() { return op != null; }
        public bool IsDone { get { return op != null && op.status != AsyncOperationStatus.None; } }
        public AsyncOperationStatus Status { get { return op == null ? AsyncOperationStatus.None : op.status; } }
        public T Result { get { return op != null && op.result is T t ? t : default(T); } }
        public Exception OperationException { get { return op?.error; } }
        /// <summary>A handler added after the end runs at once.</summary>
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add { var self = this; op.OnDone(() => value(self)); }
            remove { }
        }
        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<T> h) { return new AsyncOperationHandle(h.op); }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !IsDone; }
        void IEnumerator.Reset() { }
    }

    public struct AsyncOperationHandle : IEnumerator
    {
        internal readonly Operation op;
        internal AsyncOperationHandle(Operation op) { this.op = op; }

        public bool IsDone { get { return op != null && op.status != AsyncOperationStatus.None; } }
        /// <summary>Nothing is ever fetched: no bytes in all.</summary>
        public DownloadStatus GetDownloadStatus() { return new DownloadStatus(); }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !IsDone; }
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation { }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance { }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>Completes at once: a placeholder named after the key, or a ScriptableObject read from assets/.</summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(string key) where T : Object
        {
            var asset = Assets.Load<T>(key);
            // An asset is named after its file, as in Unity: "Assets/Images/7001.png" gives "7001".
            if (key.Contains("/")) asset.name = System.IO.Path.GetFileNameWithoutExtension(key);
            return new AsyncOperationHandle<T>(Operation.Done(asset));
        }

        /// <summary>Done when the host has loaded the scene; Failed at once when its scene table lacks the key.</summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(string key, LoadSceneMode mode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            var op = new Operation();
            if (!Runtime.RequestScene(key, () => op.Finish(new SceneInstance(), AsyncOperationStatus.Succeeded, null)))
                op.Finish(new SceneInstance(), AsyncOperationStatus.Failed, new Exception("Invalid key: no scene '" + key + "'"));
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        public static AsyncOperationHandle<long> GetDownloadSizeAsync(string key)
        {
            return new AsyncOperationHandle<long>(Operation.Done(0L));
        }

        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(string key)
        {
            return new AsyncOperationHandle<IList<IResourceLocation>>(Operation.Done(new List<IResourceLocation>()));
        }

        public static AsyncOperationHandle DownloadDependenciesAsync(IList<IResourceLocation> locations, bool autoReleaseHandle)
        {
            return new AsyncOperationHandle(Operation.Done(null));
        }

        /// <summary>Nothing is held, so a release frees nothing.</summary>
        public static void Release(AsyncOperationHandle handle) { }
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
    }
}
