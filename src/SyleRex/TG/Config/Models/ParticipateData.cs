/*
 * Holds a participation value, with an optional data string and a finished flag that default to
 * null and false.
 */
namespace SyleRex.TG.Config.Models
{
    public class ParticipateData
    {
        public ParticipationEnum Participation;
        public bool Finished;
        public string Data;

        public ParticipateData(ParticipationEnum participation, string data = null, bool finished = false)
        {
            Participation = participation;
            Finished = finished;
            Data = data;
        }
    }
}
