/*
 * On bundle initialization, broadcasts each chapter data reference, in array order, as its own
 * "TalesManager.ChapterDataAvailableEvent" message; a null array sends nothing.
 */
using SharedCore;

public class TaleDataBundleInitialize : IBundleInitialize
{
	public AssetByGuidBundleReference[] ChapterDataAssets;

	public override void Initialize()
	{
		if (this.ChapterDataAssets != null)
		{
			for (int i = 0; i < this.ChapterDataAssets.Length; i++)
			{
				Messenger.Broadcast<AssetByGuidBundleReference>("TalesManager.ChapterDataAvailableEvent", this.ChapterDataAssets[i]);
			}
		}
	}
}
