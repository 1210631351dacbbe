/*
 * Holds a participation state together with an optional data string and a finished flag.
 */
using Newtonsoft.Json;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{
    public class ParticipateData
    {
        public ParticipationEnum Participation;
        public bool Finished;
        public string Data;

        /// <summary>
        /// Data defaults to null and Finished to false when only the participation is given.
        /// </summary>
        public ParticipateData(ParticipationEnum participation, string data = null, bool finished = false)
        {
            Participation = participation;
            Finished = finished;
            Data = data;
        }
    }
}
