namespace SyleRex.TG
{
	/// <summary>
	/// NotDefined comes first, so default(ParticipationEnum) and uninitialised fields mean no
	/// information yet.
	/// </summary>
	public enum ParticipationEnum
	{
		///<summary>
		///No experiment information is gathered yet
		///</summary>
		NotDefined,

		///<summary>
		///You should show experimental behaviour
		///</summary>
		Participate,

		///<summary>
		///You should show default behaviour
		///</summary>
		NotParticipate,

		///<summary>
		///No such experiment is present
		///</summary>
		NotAvailable
	}
}
