/*
 * Bundle entity that exposes a read-only numeric Id.
 */
namespace SyleRex.TG.Bundles
{
	public interface IBundleEntityDescription
	{
		long Id
		{
			get;
		}
	}
}
