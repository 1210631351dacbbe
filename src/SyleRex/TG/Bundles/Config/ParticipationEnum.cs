/*
 * Participation states, with NotDefined as the default zero value.
 */
namespace SyleRex.TG.Bundles.Config
{
    public enum ParticipationEnum
    {
        NotDefined,
        Participate,
        NotParticipate,
        NotAvailable
    }
}
