/*
 * Wraps asset bundle loading in operations that can be polled through Update or yielded from a
 * coroutine. Each operation is an IEnumerator whose MoveNext keeps returning true until IsDone. In
 * the shown implementations, Update returns true while the operation still needs polling and false
 * once it has finished or failed. Results reach callers through callbacks given at construction,
 * or through GetAsset on asset operations. Failures run the fail callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// Holds the bundle name, manager and fail callback shared by the concrete operations;
	/// subclasses supply Update and IsDone.
	/// </summary>
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		protected AssetBundleManager _bundleManager;
		protected Action _failCallback;
		public string AssetBundleName { get; private set; }
		public abstract bool Update();
		public abstract bool IsDone();

		/// <summary>
		/// Always null; the operation yields no intermediate value, only completion.
		/// </summary>
		public object Current
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Keeps the enumeration going until IsDone reports true, which is how a coroutine waits on
		/// the operation.
		/// </summary>
		public bool MoveNext()
		{
			return !IsDone();
		}

		/// <summary>
		/// Left empty: the operation's state is not rewound.
		/// </summary>
		public void Reset()
		{
		}

		protected AssetBundleLoadOperation(string assetBundleName, AssetBundleManager manager, Action failCallback)
		{
			_bundleManager = manager;
			AssetBundleName = assetBundleName;
            _failCallback = failCallback;
        }
	}

    public class AssetBundleLoadAsyncOperation : AssetBundleLoadOperation
	{
		private AssetBundleCreateRequest _bundleRequest;
        private Action<AssetBundle> _callback;
        private bool _exceptionThrown;

		public AssetBundleLoadAsyncOperation(AssetBundleCreateRequest bundleRequest, string assetBundleName, AssetBundleManager manager, Action<AssetBundle> callback, Action failCallback)
            : base(assetBundleName,manager, failCallback)
        {
            _bundleRequest = bundleRequest;
            _callback = callback;
        }

        /// <summary>
        /// Returns true while the bundle request is still running. On the first poll after it
        /// finishes, the callback gets the loaded bundle and is then cleared, so later polls
        /// deliver nothing again.
        /// </summary>
        public override bool Update()
        {
            try
            {
                bool done = _bundleRequest.isDone;
                if (done)
                {
                    if (_callback != null)
                    {
                        _callback(_bundleRequest.assetBundle);
                        _callback = null;
                    }
                }
                return !done;
            }
            catch (Exception e)
            {
                // Any exception, including one thrown by the callback itself, ends the operation
                // as failed: IsDone turns true, the fail callback runs and polling stops.
                Log.Error("Exception in asset bundle load operation. " + e.Message);
                _exceptionThrown = true;

                if (_failCallback != null)
                {
                    _failCallback();
                }

                return false;
            }
        }

        /// <summary>
        /// Finished once the request reports done or an exception was caught; a null request with
        /// no failure counts as not done.
        /// </summary>
        public override bool IsDone()
        {
            return _exceptionThrown || (_bundleRequest != null && _bundleRequest.isDone);
        }
    }

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
		public abstract T GetAsset<T>() where T : class;

		public AssetBundleLoadAssetOperation(string assetBundleName, AssetBundleManager manager, Action failCallback) : base(assetBundleName, manager, failCallback)
        {

		}
	}

    /// <summary>
    /// Stands in for a real load with an object supplied up front, so it is done immediately and
    /// GetAsset needs no polling.
    /// </summary>
    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
    {
        private UnityEngine.Object m_SimulatedObject;

        public AssetBundleLoadAssetOperationSimulation(UnityEngine.Object simulatedObject, string assetBundleName, AssetBundleManager manager, Action failCallback) : base(assetBundleName, manager, failCallback)
        {
            m_SimulatedObject = simulatedObject;
        }

        /// <summary>
        /// Returns null if the supplied object is not a T.
        /// </summary>
        public override T GetAsset<T>()
        {
            return m_SimulatedObject as T;
        }

        public override bool Update()
        {
            return false;
        }

        public override bool IsDone()
        {
            return true;
        }
    }
    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
    {
        public AssetBundleLoadManifestOperation(string bundleName, string assetName, Type type, AssetBundleManager manager, Action failCallback) : base(bundleName, assetName, type, manager,failCallback)
        {
			
        }

        /// <summary>
        /// Runs the base polling first, then stops on a caught exception; once the request is done,
        /// the loaded manifest is handed to the manager and polling ends.
        /// </summary>
        public override bool Update()
        {
            base.Update();

            if (_exceptionThrown) return false;
            if (m_Request != null && m_Request.isDone)
            {
                _bundleManager.AddAssetBundleManifestObject = GetAsset<AssetBundleManifest>();
                return false;
            }
            else return true;
        }
    }
}
