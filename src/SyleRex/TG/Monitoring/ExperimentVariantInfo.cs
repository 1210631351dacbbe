/*
 * A plain id and name pair for one experiment variant, with a numeric id.
 */
namespace SyleRex.TG.Monitoring
{
    public class ExperimentVariantInfo
    {
        public int Id;
        
        public string Name;

        public ExperimentVariantInfo(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
