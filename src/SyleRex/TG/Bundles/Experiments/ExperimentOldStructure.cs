/*
 * Pairs a path with a value whose type is given by ConfigDataType, so the untyped Value field is
 * read according to Type.
 */
namespace SyleRex.TG.Bundles.Experiments
{
	public struct ExperimentOldStructure
	{
		public string Path;
		public ConfigDataType Type;
		public object Value;
	}
}
