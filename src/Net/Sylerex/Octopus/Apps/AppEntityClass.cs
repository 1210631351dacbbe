namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// No values are given, so members number from 0 in order; reordering them changes their
	/// values.
	/// </summary>
	public enum AppEntityClass
	{
		Config,
		Experiment,
		GameEvent,
		Flow
	}
}
