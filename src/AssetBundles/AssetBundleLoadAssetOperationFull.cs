using System;
using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// Loads one asset from a bundle once the manager holds the bundle and its dependencies. Fails
	/// (and calls the fail callback) when the manager reports that one of them could not be loaded.
	/// </summary>
	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		protected string m_AssetName;
		protected Type m_Type;
		protected AssetBundleRequest m_Request;
		protected bool _exceptionThrown;

		public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type, AssetBundleManager manager, Action failCallback)
			: base(bundleName, manager, failCallback)
		{
			m_AssetName = assetName;
			m_Type = type;
		}

		public override T GetAsset<T>()
		{
			return m_Request != null && m_Request.isDone ? m_Request.asset as T : null;
		}

		public override bool Update()
		{
			if (m_Request != null || _exceptionThrown)
			{
				return false;
			}
			string error;
			LoadedAssetBundle bundle = _bundleManager.GetLoadedAssetBundle(AssetBundleName, out error);
			if (bundle != null)
			{
				m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
				return false;
			}
			if (error == null)
			{
				return true;
			}
			Log.Error("Failed to load asset " + m_AssetName + " from asset bundle " + AssetBundleName + ". " + error);
			_exceptionThrown = true;
			if (_failCallback != null)
			{
				_failCallback();
			}
			return false;
		}

		public override bool IsDone()
		{
			return _exceptionThrown || (m_Request != null && m_Request.isDone);
		}
	}
}
