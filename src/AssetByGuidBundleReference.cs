/*
 * Serializable pointer to an asset inside an asset bundle: the bundle name, the asset name and the
 * asset type's assembly-qualified name, which AssetType converts to and from a Type.
 */
using System;
using System.Text;

using UnityEngine;

using Sirenix.OdinInspector;

[Serializable]
public class AssetByGuidBundleReference
{

	[ReadOnly] [Required] public string AssetBundleName = string.Empty;
	[ReadOnly] [Required] public string AssetName = string.Empty;
	[ReadOnly] [Required] public string AssetTypeName = string.Empty;
	public Type AssetType
	{
		// Type.GetType returns null when the name is empty or cannot be resolved, and ToString
		// then prints NULL.
		get { return Type.GetType(AssetTypeName); }
		set
		{
			var typeName = value.AssemblyQualifiedName;
			AssetTypeName = typeName;
		}
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("AssetByGuidBundleReference. ");
		sb.Append(". AssetBundleName: ");
		sb.Append(string.IsNullOrEmpty(AssetBundleName) ? "NULL" : AssetBundleName);
		sb.Append(". AssetName: ");
		sb.Append(string.IsNullOrEmpty(AssetName) ? "NULL" : AssetName);
		sb.Append(". AssetType: ");
		sb.Append(AssetType == null ? "NULL" : AssetType.ToString());

		return sb.ToString();
	}

}
