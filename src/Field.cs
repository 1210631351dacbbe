using System.Collections.Generic;
using Berry.Utils;

/// <summary>
/// The board of one play, made from a copy of the level profile. Pieces the layout leaves to
/// chance (a simple chip with color_id below 0) get their colour here, drawn from the level's
/// colours so that the board starts without a ready-made line of three.
/// </summary>
public class Field
{
    public int width;
    public int height;
    public Dictionary<int2, SlotSettings> slots;
    public List<int> colorIds = new List<int>();

    public Field(LevelProfile profile)
    {
        width = profile.width;
        height = profile.height;
        slots = profile.slots;
        for (int i = 0; i < profile.pieceTypes.Length && i < Chip.colors.Length; i++)
        {
            if (profile.pieceTypes[i])
            {
                colorIds.Add(i);
            }
        }
        if (colorIds.Count == 0)
        {
            colorIds.AddRange(new[] { 0, 1, 2, 3, 4 });
        }

        var random = new List<SlotSettings>();
        foreach (var settings in slots.Values)
        {
            if (settings.chip == LevelLayoutParser.SimpleChip && settings.color_id < 0)
            {
                random.Add(settings);
            }
        }
        random.Sort((a, b) => a.position.y != b.position.y ? a.position.y.CompareTo(b.position.y) : a.position.x.CompareTo(b.position.x));
        foreach (var settings in random)
        {
            var allowed = colorIds.FindAll(c => !MakesLine(settings.position, c));
            settings.color_id = (allowed.Count > 0 ? allowed : colorIds).GetRandomSeeded();
        }
    }

    int ColorAt(int x, int y)
    {
        SlotSettings settings;
        if (slots.TryGetValue(new int2(x, y), out settings) && settings.chip == LevelLayoutParser.SimpleChip)
        {
            return settings.color_id;
        }
        return -1;
    }

    bool MakesLine(int2 p, int color)
    {
        return Run(p, 1, 0, color) + Run(p, -1, 0, color) >= 2 || Run(p, 0, 1, color) + Run(p, 0, -1, color) >= 2;
    }

    int Run(int2 p, int dx, int dy, int color)
    {
        int count = 0;
        while (count < 2 && ColorAt(p.x + dx * (count + 1), p.y + dy * (count + 1)) == color)
        {
            count++;
        }
        return count;
    }
}
