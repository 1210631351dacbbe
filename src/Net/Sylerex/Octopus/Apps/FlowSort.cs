namespace Net.Sylerex.Octopus.Apps
{
	/// <summary>
	/// Members number 0 to 3 in order, since no values are set; reordering them changes those
	/// numbers.
	/// </summary>
	public enum FlowSort
	{
		ID,
		Name,
		CreatedBy,
		UpdatedAt
	}
}
