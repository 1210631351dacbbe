/// <summary>
/// Serializable pair of integer prices for extra moves and life refill.
/// </summary>
[System.Serializable]
public class ItemPriceData
{
    public int end_game_extra_moves;

    public int life_refill;
}
