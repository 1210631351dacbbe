/// <summary>
/// A boost's settings from config (features.boosts.N).
/// </summary>
[System.Serializable]
public class BoostData
{
    public int unlock_level;
    public int initial_quantity;
    public int purchase_price;
    public int purchase_quantity;
}
