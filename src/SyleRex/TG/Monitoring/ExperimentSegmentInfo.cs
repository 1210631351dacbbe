/*
 * A plain id and name pair for one experiment segment, with a string id.
 */
namespace SyleRex.TG.Monitoring
{
	public class ExperimentSegmentInfo
	{
		public string Id;
        
        public string Name;

		public ExperimentSegmentInfo(string id, string name)
		{
			Id = id;
			Name = name;
		}
	}
}
