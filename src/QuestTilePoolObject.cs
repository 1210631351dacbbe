/// <summary>
/// Pool hooks for quest tiles; recycle and retrieve do nothing.
/// </summary>
public class QuestTilePoolObject : PooledComponentInterface
{
	public override void OnRecycle()
	{
	}

	public override void OnRetrieve()
	{
	}
}
