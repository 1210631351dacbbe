/// <summary>
/// Collectible kinds numbered in declared order, from Bean at 0 to WaterDrop at 22, with NONE set
/// to -1.
/// </summary>
public enum CollectionType
{
	Bean,
	Butterfly,
	Cloud,
	Crystal,
	Honey,
	Feather,
	Mushroom,
	Bubble,
	Heart,
	Fruit,
	Obstacle,
	Chest,
	Torch,
	RainbowJar,
	HoneyJar,
	BeanSprout,
	CrystalBall,
	DragonCoin,
	Mirror,
	SEGF,
	Runestone,
	MagicCarpet,
	WaterDrop,

	NONE = -1
}
