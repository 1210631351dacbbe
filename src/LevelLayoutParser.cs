/*
 * Turns a level's property list text into a LevelProfile. ReadValue converts the XML into nested
 * dictionaries, lists and scalars, and ImportFromSource picks the level settings out of the top
 * dictionary. ReadLayout, SetPiece and SetCell then turn the layout rows into slot settings. Get
 * and ToInt read entries leniently, using defaults for missing keys and 0 for unparsable numbers.
 * Unknown pieces, cells and targets are logged as warnings instead of stopping the import.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Berry.Utils;
using UnityEngine;

/// <summary>
/// Reads a level file (the XML property list that the level editor exports, see
/// Match3Editor.CharmKingImporterExporter) into a LevelProfile.
///
/// layout_map holds one string per row, top row first, of comma separated tiles. A tile is
/// "piece" or "piece_cell"; 0 is no slot; 3000 added to the piece marks a generator. Pieces:
/// 1 a simple piece of a random level colour; 2 to 9 a simple piece of colour id 0 to 7 (Green,
/// Orange, White, Blue, Yellow, Red, Purple, Pink); 10 Barrel; 11 BuriedCrystal; 12 CRBColorBomb;
/// 13 CRBLineClearH; 14 CRBLineClearV; 15 CRBEnchantmentPotion. Cells: 20 Net and 21 Goo (top
/// layer); 22 MagicCarpet, 23 MagicCarpet start, 24 MagicCarpet no-landing, 25 WishingWell and
/// 26 BeanPlot (bottom layer); 27 FlowerBed, 28 FlowerBed with a bee, 29 SEGF; 30 to 39 Jar and
/// 40 to 49 HoneyJar of level 0 to 9; 50 to 57 Mirror of colour id 0 to 7; 102 to 116 Multiplier
/// with that wall code.
/// </summary>
public static class LevelLayoutParser
{
    public const string SimpleChip = "SimpleChip";

    const int MaxBoardSize = 8;
    const int GeneratorCode = 3000;

    static readonly string[] pieceNames = { "Barrel", "BuriedCrystal", "CRBColorBomb", "CRBLineClearH", "CRBLineClearV", "CRBEnchantmentPotion" };

    /// <summary>
    /// Indexed by the file's 1-based boost number minus one: 1 is PGB3Moves, 2 is PGBMagicWand and
    /// 3 is PGBArrowVolley. Other numbers are ignored.
    /// </summary>
    static readonly Boost.Type[] preGameBoosts = { Boost.Type.PGB3Moves, Boost.Type.PGBMagicWand, Boost.Type.PGBArrowVolley };

    public static LevelProfile ImportFromSource(string levelFile, int levelId)
    {
        var root = XDocument.Parse(levelFile).Root;
        // The root element's first child must be the top-level dict; any other value makes this
        // cast throw.
        var dict = (Dictionary<string, object>)ReadValue(root.Elements().First());

        var profile = new LevelProfile();
        profile.level = levelId;
        profile.Version = -1;
        profile.backgroundID = ToInt(Get(dict, "background_id", 1));

        foreach (var pieceType in (List<object>)Get(dict, "piece_types", new List<object>()))
        {
            int index = ToInt(pieceType);
            if (index >= 0 && index < profile.pieceTypes.Length)
            {
                profile.pieceTypes[index] = true;
            }
        }

        int moves = ToInt(Get(dict, "limiting_element_move_count", 0));
        int seconds = ToInt(Get(dict, "limiting_element_time_in_seconds", 0));
        // Time is chosen only when there is no move count and a positive time. Moves 0 with
        // seconds 90 gives a 90-second limit, moves 20 with seconds 90 gives 20 moves, and both 0
        // give a move limit of 0.
        profile.limitation = moves <= 0 && seconds > 0 ? Limitation.Time : Limitation.Moves;
        profile.limit = profile.limitation == Limitation.Time ? seconds : moves;

        var challenge = (Dictionary<string, object>)Get(dict, "challange_config", new Dictionary<string, object>());
        var typeCounts = (List<object>)Get(challenge, "type_counts", new List<object>());
        // type_counts alternates a target name and its count, so entries are read in pairs and a
        // trailing name without a count is dropped. order is the pair index, so a skipped unknown
        // target leaves a gap. Example: ["piece_bean", 10, "crystal", 5] gives Bean 10 at order 0
        // and Crystal 5 at order 1.
        for (int i = 0; i + 1 < typeCounts.Count; i += 2)
        {
            CollectionType type;
            if (TryGetCollectionType((string)typeCounts[i], out type))
            {
                profile.collectionTargets.Add(new CollectionTargetData { type = type, count = ToInt(typeCounts[i + 1]), order = i / 2 });
            }
            else
            {
                Debug.LogWarning("Level " + levelId + ": unknown target " + typeCounts[i]);
            }
        }

        // The bubble settings keep their defaults when the section is missing or is not a dict.
        var bubble = Get(dict, "bubble_config", null) as Dictionary<string, object>;
        if (bubble != null)
        {
            profile.bubbleConfig.minimumOnBoard = ToInt(Get(bubble, "minimum_on_board", 0));
            profile.bubbleConfig.maximumOnBoard = ToInt(Get(bubble, "maximum_on_board", 0));
            profile.bubbleConfig.maxTurns = ToInt(Get(bubble, "max_turns", 0));
            profile.bubbleConfig.total = ToInt(Get(bubble, "total", 0));
        }
        profile.isBarrelActive = IsActive(Get(dict, "barrel_config", null));
        profile.isBuriedCrystalActive = IsActive(Get(dict, "buried_crystal_config", null));

        foreach (var boost in (List<object>)Get(dict, "available_pre_game_boosts", new List<object>()))
        {
            int index = ToInt(boost) - 1;
            if (index >= 0 && index < preGameBoosts.Length)
            {
                profile.availablePreGameBoosts.Add(preGameBoosts[index]);
            }
        }

        ReadLayout(profile, (List<object>)Get(dict, "layout_map", new List<object>()), levelId);
        // Both flags are computed after ReadLayout so they can see the slot settings it filled in.
        profile.hasBees = profile.slots.Values.Any(s => s.bee);
        profile.hasCrystals = profile.isBuriedCrystalActive || profile.slots.Values.Any(s => s.chip == "BuriedCrystal");
        return profile;
    }

    static void ReadLayout(LevelProfile profile, List<object> rows, int levelId)
    {
        // The file lists the top row first, so row r gets y = rowCount - 1 - r. With 8 rows, the
        // first row becomes y 7 and the last becomes y 0.
        int rowCount = Mathf.Min(rows.Count, MaxBoardSize);
        for (int r = 0; r < rowCount; r++)
        {
            // Tiles may be separated by commas, spaces or both, and empty entries are dropped, so
            // "1, 2,,3" gives three tiles.
            var tiles = ((string)rows[r]).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int c = 0; c < tiles.Length && c < MaxBoardSize; c++)
            {
                var parts = tiles[c].Split('_');
                int piece = int.Parse(parts[0], CultureInfo.InvariantCulture);
                if (piece == 0)
                {
                    // A 0 tile leaves no slot. It still uses up a column, so later tiles keep
                    // their x, but it does not widen the board.
                    continue;
                }
                var settings = new SlotSettings(c, rowCount - 1 - r);
                // Example: "3002_20" is a generator slot holding a simple piece of colour id 0
                // under a Net.
                if (piece >= GeneratorCode)
                {
                    settings.generator = true;
                    piece -= GeneratorCode;
                }
                if (!SetPiece(settings, piece))
                {
                    Debug.LogWarning("Level " + levelId + ": unknown piece " + piece + " at row " + r + ", column " + c);
                }
                // The cell is applied after the piece, so cells that hold their own block clear
                // the chip that the piece set.
                if (parts.Length > 1 && !SetCell(settings, int.Parse(parts[1], CultureInfo.InvariantCulture)))
                {
                    Debug.LogWarning("Level " + levelId + ": unknown cell " + parts[1] + " at row " + r + ", column " + c);
                }
                profile.slots[settings.position] = settings;
                profile.width = Mathf.Max(profile.width, c + 1);
            }
        }
        // Height is the capped row count, including rows with no slots. Width is one past the
        // rightmost column that got a slot.
        profile.height = rowCount;
    }

    static bool SetPiece(SlotSettings settings, int piece)
    {
        if (piece <= 1)
        {
            settings.chip = SimpleChip;
            settings.color_id = -1;
        }
        else if (piece < 2 + Chip.chipTypes.Length)
        {
            // Colour ids follow the piece code from 2 upward, one per entry of Chip.chipTypes, so
            // piece 5 gives colour id 3.
            settings.chip = SimpleChip;
            settings.color_id = piece - 2;
        }
        else if (piece - 10 >= 0 && piece - 10 < pieceNames.Length)
        {
            // Piece 10 maps to the first name, so 12 gives CRBColorBomb and 15 gives
            // CRBEnchantmentPotion.
            settings.chip = pieceNames[piece - 10];
        }
        else
        {
            return false;
        }
        return true;
    }

    static bool SetCell(SlotSettings settings, int cell)
    {
        switch (cell)
        {
            case 20: settings.block_top_type = "Net"; return true;
            case 21: settings.block_top_type = "Goo"; return true;
            case 22:
            case 23:
            case 24:
                settings.block_bottom_type = "MagicCarpet";
                // 22 is a plain carpet, 23 marks the carpet start and 24 a no-landing carpet. Both
                // flags are written for every carpet cell, so at most one ends up true.
                settings.magic_carpet_target = cell == 23;
                settings.magic_carpet_non_landing = cell == 24;
                return true;
            case 25: settings.block_bottom_type = "WishingWell"; return true;
            case 26: settings.block_bottom_type = "BeanPlot"; return true;
            case 27:
            case 28:
                settings.block_type = "FlowerBed";
                settings.bee = cell == 28;
                // Block cells (flower bed, SEGF, jars, mirrors and multipliers) empty the chip, so
                // the slot starts without a piece whatever the tile's piece code was.
                settings.chip = string.Empty;
                return true;
            case 29:
                settings.block_type = "SEGF";
                settings.chip = string.Empty;
                return true;
        }
        if (cell >= 30 && cell < 50)
        {
            settings.block_type = cell < 40 ? "Jar" : "HoneyJar";
            // The last digit is the level, so 37 is a Jar of level 7 and 43 is a HoneyJar of level
            // 3.
            settings.block_level = cell % 10;
            settings.chip = string.Empty;
            return true;
        }
        if (cell >= 50 && cell < 50 + Chip.chipTypes.Length)
        {
            settings.block_type = "Mirror";
            // 52 gives a Mirror of colour id 2. The range ends at 50 plus the number of chip
            // types.
            settings.mirror_color_id = cell - 50;
            settings.chip = string.Empty;
            return true;
        }
        if (cell >= 102 && cell <= 116)
        {
            settings.block_type = "Multiplier";
            // The raw code, from 102 to 116, is stored as the wall code, not an offset.
            settings.multiplier_wall_code = cell;
            settings.chip = string.Empty;
            return true;
        }
        return false;
    }

    /// <summary>
    /// "piece_bean" is Bean, "bean_sprout" is BeanSprout: the name without its "piece_" prefix and
    /// underscores, any case.
    /// </summary>
    static bool TryGetCollectionType(string name, out CollectionType type)
    {
        // Strips a leading "piece_" (six characters) and then all underscores, and parses ignoring
        // case. NONE is rejected even though it parses.
        var key = name.StartsWith("piece_") ? name.Substring(6) : name;
        return Enum.TryParse(key.Replace("_", string.Empty), true, out type) && type != CollectionType.NONE;
    }

    /// <summary>
    /// A flag section is on when its "active" entry is true, "true" or a non-zero number.
    /// </summary>
    static bool IsActive(object section)
    {
        var dict = section as Dictionary<string, object>;
        if (dict == null || !dict.ContainsKey("active"))
        {
            return false;
        }
        var value = dict["active"];
        // Example: a numeric "active" of 2.5 truncates to 2 and counts as on, while 0.4 truncates
        // to 0 and counts as off.
        if (value is bool)
        {
            return (bool)value;
        }
        bool parsed;
        if (bool.TryParse(value.ToString(), out parsed))
        {
            return parsed;
        }
        return ToInt(value) != 0;
    }

    static object Get(Dictionary<string, object> dict, string key, object fallback)
    {
        object value;
        // A present key returns its value even when that value has an unexpected type; only a
        // missing key gives the fallback.
        return dict.TryGetValue(key, out value) ? value : fallback;
    }

    static int ToInt(object value)
    {
        if (value is int)
        {
            return (int)value;
        }
        double number;
        // Anything not already an int is formatted and parsed as an invariant-culture number, then
        // truncated toward zero. So "7" gives 7, 2.9 gives 2 and -1.5 gives -1, while null, true
        // or plain text gives 0.
        return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number)
            ? (int)number
            : 0;
    }

    /// <summary>
    /// A property list value: dict, array, string, integer, real, true or false.
    /// </summary>
    static object ReadValue(XElement element)
    {
        switch (element.Name.LocalName)
        {
            case "dict":
                var dict = new Dictionary<string, object>();
                var children = element.Elements().ToList();
                // A dict's children alternate key and value elements. The key element's text names
                // the entry, a repeated key keeps the later value, and an unpaired last key is
                // dropped.
                for (int i = 0; i + 1 < children.Count; i += 2)
                {
                    dict[children[i].Value] = ReadValue(children[i + 1]);
                }
                return dict;
            case "array":
                return element.Elements().Select(ReadValue).ToList();
            case "integer":
                // Integers become int and reals become double, both trimmed and read with the
                // invariant culture.
                return int.Parse(element.Value.Trim(), CultureInfo.InvariantCulture);
            case "real":
                return double.Parse(element.Value.Trim(), CultureInfo.InvariantCulture);
            case "true":
                return true;
            case "false":
                return false;
            default:
                return element.Value;
        }
    }
}
