/// <summary>
/// Region definition with fixed answers: it reports its dependencies as always loaded, uses no node
/// system and no level parsing, and uses the ultra-wide camera by default. The sorting layer comes
/// from the longer constructor and stays null with the shorter one. OverrideId replaces the Id
/// after construction.
/// </summary>
public class RegionDefinitionPrefabProvider : RegionManager.RegionDefinition
{
    private string _regionSortingLayer;

    public RegionDefinitionPrefabProvider(string path, int id, RegionsMetadata.Metadata metadata) : base(path, id, metadata)
    {
    }

    public RegionDefinitionPrefabProvider(string path, int id, RegionsMetadata.Metadata metadata, RegionDisplayData displayData, string regionSortingLayer) : base(path, id, metadata, displayData)
    {
        _regionSortingLayer = regionSortingLayer;
    }

    public override bool DependenciesLoaded
    {
        get { return true; }
    }

    public override bool IsSupportNodeSystem
    {
        get { return false; }
    }

    public override bool IsParseLevels
    {
        get { return false; }
    }

    public override bool IsUseUltraWideCameraByDefault
    {
        get { return true; }
    }

    public override string RegionSortingLayer
    {
        get { return _regionSortingLayer; }
    }

	public void OverrideId(int newId)
	{
		Id = newId;
	}
}
