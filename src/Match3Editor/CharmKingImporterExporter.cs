/*
 * Converts CharmKing levels between the editor's Level model and a plist dictionary. Import reads
 * a plist file into a new 8x8 CharmKingLevel, and Export writes a level back as plist XML text,
 * optionally to a file. Both directions translate item codes through a static list of content
 * descriptions that Init fills from the CharmKing content loader, so Init must run before any
 * import or export. Tile contents travel as a layout_map with one string of comma-separated codes
 * per row. ExportMap and Tile2XmlExportCode build that map, the final loop of Import parses it
 * back, and pre-game boosts pass through the two boost dictionaries.
 */
using PlistCS;
namespace Match3Editor
{
	using System.Collections.Generic;
	using UnityEngine;
	using System.IO;

	public class CharmKingImporterExporter
	{
        /// <summary>
        /// Shared by every lookup below. Only Init fills it and nothing clears it, so each further
        /// Init call appends the same descriptions again; Find then returns the first match.
        /// </summary>
        private static List<CharmKingEditorContentDescription> descriptions = new List<CharmKingEditorContentDescription>();

        public static readonly string Moves3 = "+3 Moves";
        public static readonly string MagicWand = "Magic Wand";
        public static readonly string ArrowVolley = "Arrow Volley";

        /// <summary>
        /// Numeric codes for pre-game boosts in the plist. Import indexes this with each listed
        /// number, so any number other than 1, 2 or 3 throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int, string> PreGameBoostMap = new Dictionary<int, string>() {
            { 1, Moves3 },
            { 2, MagicWand },
            { 3, ArrowVolley }
        };
        /// <summary>
        /// Reverse of PreGameBoostMap, used by Export. Every string in availablePreGameBoosts must
        /// be one of the three names above or the lookup throws.
        /// </summary>
        public static readonly Dictionary<string, int> PreGameBoostInvertMap = new Dictionary<string, int>() {
            { Moves3, 1 },
            { MagicWand, 2 },
            { ArrowVolley, 3 }
        };

        /// <summary>
        /// Collects the CharmKingEditorContentDescription component of each loaded content object.
        /// It skips null or destroyed entries and objects that lack the component.
        /// </summary>
        public static void Init()
        {
            List<GameObject> defs = MonoSingleton<EditorAssistant>.Instance.GetConfig(GameType.CharmKing).contentLoader.GetContents();
            foreach (GameObject def in defs)
            {
                if (!def)
                    continue;

                var desc = def.GetComponent<CharmKingEditorContentDescription>();
                if (desc)
                {
                    descriptions.Add(desc);
                }
            }
        }

        /// <summary>
        /// Assumes a description with this pieceType exists: when Find returns null, reading
        /// gameObject throws. GetEditorDescByItemCode and GetEditorDescByTargetName behave the same
        /// way, unlike the export-code lookups, which return null.
        /// </summary>
        private static CharmKingEditorContentDescription GetEditorDescByPieceType(int pieceType)
        {
            return descriptions.Find((d) => d.pieceType == pieceType).gameObject.GetComponent<CharmKingEditorContentDescription>();
        }

        private static CharmKingEditorContentDescription GetEditorDescByItemCode(string itemCode)
        {
            return descriptions.Find((d) => d.code == itemCode).gameObject.GetComponent<CharmKingEditorContentDescription>();
        }

        /// <summary>
        /// Matches on both export code and layer name, so one number is resolved separately per
        /// layer. It returns null when nothing matches, which lets callers fall back to another
        /// layer.
        /// </summary>
        private static CharmKingEditorContentDescription GetEditorDescByExportCode(int exportCode, string layer)
        {
            CharmKingEditorContentDescription desc = descriptions.Find((d) => d.exportCode == exportCode && d.layer == layer);
            return desc != null ? desc.gameObject.GetComponent<CharmKingEditorContentDescription>() : null;
        }

        /// <summary>
        /// Like GetEditorDescByExportCode but matches exportCodeWithNet, the code the exporter
        /// writes for a cell that sits under a cell_top item.
        /// </summary>
        private static CharmKingEditorContentDescription GetEditorDescByExportCodeWithNet(int exportCodeWithNet, string layer)
        {
            CharmKingEditorContentDescription desc = descriptions.Find((d) => d.exportCodeWithNet == exportCodeWithNet && d.layer == layer);
            return desc != null ? desc.gameObject.GetComponent<CharmKingEditorContentDescription>() : null;
        }

        private static CharmKingEditorContentDescription GetEditorDescByTargetName(string targetName)
        {
            return descriptions.Find((d) => d.targetName == targetName).gameObject.GetComponent<CharmKingEditorContentDescription>();
        }

        /// <summary>
        /// Always builds an 8x8 board and never reads the file's row_count or col_count. The keys
        /// background_id, piece_types, limiting_element_move_count, challange_config and layout_map
        /// are required and throw KeyNotFoundException when absent. The bubble, barrel, buried
        /// crystal, quest and boost sections are optional.
        /// </summary>
        public static Level Import(string datapath)
        {
            var dict = (Dictionary<string, object>)Plist.readPlist(datapath);
            var level = new CharmKingLevel();
            level.type = GameType.CharmKing;
            var board = level.CreateBoard(8, 8);
            level.properties.backgroundId = (int)dict["background_id"];

            // Import always yields exactly one random spawn group with id 0. It holds one element
            // per piece type in file order, each resolved to its item code by pieceType.
            var spawnGroup = new SpawnGroup();
            spawnGroup.id = 0;
            spawnGroup.type = "random";
            {
                foreach (object pieceType in (List<object>)dict["piece_types"])
                {
                    var element = new SpawnGroupElement();
                    element.name = GetEditorDescByPieceType((int)pieceType).code;
                    spawnGroup.elements.Add(element);
                }
            }
            level.spawnGroups.Add(spawnGroup);

			level.properties.moveCount = (int)dict["limiting_element_move_count"];
			
            var challangeConfig = (Dictionary<string, object>)dict["challange_config"];
            var type_counts = (List<object>)challangeConfig["type_counts"];
            // type_counts is a flat list of name and count pairs, so it is read two entries at a
            // time. For example, ["a", 30, "b", 10] yields two Collect targets with counts 30 and
            // 10.
            for (var i=0; i<type_counts.Count; i+=2)
            {
                var target = new BoardTargetData();
                target.name = GetEditorDescByTargetName((string)type_counts[i]).code;
                target.count = (int)type_counts[i+1];
                target.methodName = "Collect";
                board.targets.Add(target);
            }

            if (dict.ContainsKey("bubble_config"))
            {
                var bubbleConfg = (Dictionary<string, object>)dict["bubble_config"];
                level.properties.bubbleConfig.minimumOnBoard = (int)bubbleConfg["minimum_on_board"];
                level.properties.bubbleConfig.maximumOnBoard = (int)bubbleConfg["maximum_on_board"];
                level.properties.bubbleConfig.maxTurns = (int)bubbleConfg["max_turns"];
                level.properties.bubbleConfig.total = (int)bubbleConfg["total"];
            }

            if (dict.ContainsKey("barrel_config"))
            {
                var barrelConfig = (Dictionary<string, object>)dict["barrel_config"];
                // active may arrive as a boolean, a "true"/"false" string or a numeric value such
                // as the "0"/"1" strings that Export writes; ConvertToBool accepts each of these.
                level.properties.isBarrelConfigActive = ConvertToBool(barrelConfig["active"]);
            }
            if (dict.ContainsKey("buried_crystal_config"))
            {
                var burriedCrystalConfig = (Dictionary<string, object>)dict["buried_crystal_config"];
                level.properties.isBurriedCrystalActive = ConvertToBool(burriedCrystalConfig["active"]);
            }

            if (dict.ContainsKey("quest_config"))
            {
                var questConfig = (Dictionary<string, object>)dict["quest_config"];
                // Each quest key is optional, and a missing one leaves the value the fresh
                // properties object started with.
                if (questConfig.ContainsKey("is_valid_for_daily_challenge"))
                {
                    level.properties.questConfig.isValidForDailyChallenge = ConvertToBool(questConfig["is_valid_for_daily_challenge"]);
                }
                if (questConfig.ContainsKey("difficulty"))
                {
                    level.properties.questConfig.difficulty = (string)questConfig["difficulty"];
                }
                if (questConfig.ContainsKey("daily_challenge_weight"))
                {
                    level.properties.questConfig.dailyChangeWeight = (int)questConfig["daily_challenge_weight"];
                }
                if (questConfig.ContainsKey("daily_challenge_reward"))
                {
                    level.properties.questConfig.dailyChangeReward = (int)questConfig["daily_challenge_reward"];
                }
                if (questConfig.ContainsKey("max_progression_reward"))
                {
                    level.properties.questConfig.maxProgressionReward = (int)questConfig["max_progression_reward"];
                }
            }

            if (dict.ContainsKey("available_pre_game_boosts"))
            {
                var list = (List<object>)dict["available_pre_game_boosts"];
                foreach (var val in list)
                {
                    level.properties.availablePreGameBoosts.Add(PreGameBoostMap[(int)val]);
                }
            }

            // Picks the item on the config's base layer and the item on its last layer. When
            // several items share a layer, the last one in the list wins. baseItem goes on every
            // non-empty tile, and topItem goes only on tiles whose cell code matched
            // exportCodeWithNet.
            var items = MonoSingleton<ItemAssistant>.Instance.GetItemsByGameType(GameType.CharmKing);
            var baseLayer = level.config.baseLayer;
            Item baseItem = null;
            var topLayer = level.config.layers[level.config.layers.Count - 1];
            Item topItem = null;
            foreach (var item in items)
            {
                if (item.desc.layer == baseLayer)
                    baseItem = item;
                if (item.desc.layer == topLayer)
                    topItem = item;
            }

            var layoutMap = (List<object>)dict["layout_map"];
            // Each layout_map entry is one row of codes split on spaces and commas. Rows beyond
            // rowCount and entries beyond colCount are ignored, which also drops the trailing 0
            // that ExportMap appends to every row.
            for (var r=0; r<layoutMap.Count; r++)
            {
                var rowLine = (string)layoutMap[r];
                var itemIndexes = rowLine.Split(new char[2] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (r == board.rowCount)
                    break;
                for (var c = 0; c < itemIndexes.Length; c++)
                {
                    if (c == board.colCount)
                        break;
                    var exportCode = itemIndexes[c].Trim();
                    var tile = board.tiles[r, c];
                    int pieceCode = -1;
                    int cellCode = -1;
                    // A code is either a piece code alone or piece_cell. For example, "3005_12"
                    // gives pieceCode 3005 and cellCode 12, while "7" leaves cellCode at -1.
                    if (exportCode.Contains("_"))
                    {
                        var splt = exportCode.Split('_');
                        pieceCode = int.Parse(splt[0]);
                        cellCode = int.Parse(splt[1]);
                    } else {
						pieceCode = int.Parse(exportCode);
					}
                    // Code 0 means an empty tile, which gets no items at all, not even the base
                    // item.
                    if (pieceCode == 0)
                        continue;

                    tile.AddItem(baseItem.desc.layer, baseItem.desc.code, true);
                    // A value above 3000 marks a spawn tile, mirroring the 3000 that
                    // Tile2XmlExportCode adds. With 3005 the tile gets the spawn item of group 0,
                    // and pieceCode becomes 5 for the piece lookup.
                    if (pieceCode > 3000)
                    {
                        tile.AddItem(level.config.spawnLayer, SpawnGroupAssistant.SPAWN_LAYER_ITEM_NAME+0, true);
                        pieceCode -= 3000;
                    }
                    
                    // 1 means base item only, which is what the exporter writes for a tile with no
                    // piece, so only values above 1 are looked up in the piece layer.
                    if (pieceCode > 1)
                    {
                        var pieceDesc = GetEditorDescByExportCode(pieceCode, "piece");

                        if (pieceDesc)
                        {
                            tile.AddItem(pieceDesc.layer, pieceDesc.code, true);
                        } else {
							Debug.Log("Piece Cannot be Found: Coord:"+r+","+c + " PieceCode:" + pieceCode + " CellCode" + cellCode);
						}
                    }

                    if (cellCode != -1)
                    {
                        // The cell code is tried three ways, matching the three cases
                        // Tile2XmlExportCode encodes. It is first tried as exportCodeWithNet in
                        // the cell layer, which also adds the top item. It is then tried as a
                        // plain cell exportCode, and finally as a cell_top exportCode.
                        var cellDesc = GetEditorDescByExportCodeWithNet(cellCode, "cell");
                        if (cellDesc)
                        {
                            tile.AddItem(cellDesc.layer, cellDesc.code, true);
                            tile.AddItem(topItem.desc.layer, topItem.desc.code, false);
                        } else {
                            cellDesc = GetEditorDescByExportCode(cellCode, "cell");
                            if (!cellDesc)
                            {
                                cellDesc = GetEditorDescByExportCode(cellCode, "cell_top");
                                if (!cellDesc)
                                {
                                    Debug.Log("Cell Cannot be Found: Coord:"+r+","+c + " PieceCode:" + pieceCode + " CellCode" + cellCode);
                                }
                            }
                            if (cellDesc)
                                tile.AddItem(cellDesc.layer, cellDesc.code, true);
                        }
                    } 
                }
            }

            MonoSingleton<SpawnGroupAssistant>.Instance.UpdateColorIndexes(level);
            return level;
        }

        /// <summary>
        /// Convert.ToBoolean accepts booleans, numbers and "true"/"false" strings in any case, but
        /// throws on "0" or "1". The second attempt therefore converts through Convert.ToInt32
        /// first. Anything neither path can convert yields false.
        /// </summary>
        private static bool ConvertToBool(object obj)
        {
            try
            {
                return System.Convert.ToBoolean(obj);
            }
            catch
            {
            }

            try
            {
                return System.Convert.ToBoolean(System.Convert.ToInt32(obj));
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Writes the same text the overload below returns, replacing any existing file at
        /// dataPath.
        /// </summary>
        public static string Export(Level level, string dataPath)
        {
            var exportData = Export(level);
            using (var sw = new StreamWriter(dataPath))
            {
                sw.Write(exportData);
            }
            return exportData;
        }

        /// <summary>
        /// Casts to CharmKingLevel, so any other Level subtype throws InvalidCastException. Every
        /// optional section is always written. row_count and col_count are fixed at 8 to match the
        /// board Import creates, while layout_map follows the first board's actual dimensions.
        /// </summary>
        public static string Export(Level level)
        {
            var charmKingLevel = (CharmKingLevel)level;
            var dict = new Dictionary<string, object>();
            dict["row_count"] = 8;
            dict["col_count"] = 8;
            dict["background_id"] = charmKingLevel.properties.backgroundId;

            var pieceTypes = new List<object>();
            
            if (charmKingLevel.spawnGroups != null && charmKingLevel.spawnGroups.Count > 0)
            {
                foreach (var sgEl in charmKingLevel.spawnGroups[0].elements)
                {
                    pieceTypes.Add(GetEditorDescByItemCode(sgEl.name).pieceType);
                }
            }

            dict["piece_types"] = pieceTypes;
            dict["limiting_element_time_in_seconds"] = 0;
            dict["limiting_element_move_count"] = charmKingLevel.properties.moveCount;
            dict["challange_type"] = "collect_target_pieces";
            dict["challange_config"] = new Dictionary<string, object>();
            // Only the first board's targets are exported, flattened into the name, count pairs
            // that Import reads back two at a time.
            var targetList = new List<object>();
            foreach (var target in charmKingLevel.boards[0].targets)
            {
                targetList.Add(GetEditorDescByItemCode(target.name).targetName);
                targetList.Add(target.count);
            }

            ((Dictionary<string, object>)dict["challange_config"]).Add("type_counts", targetList);
            dict["bubble_config"] = new Dictionary<string, object>();
            var bubbleConfgDict = (Dictionary<string, object>) dict["bubble_config"];
            bubbleConfgDict.Add("minimum_on_board", charmKingLevel.properties.bubbleConfig.minimumOnBoard);
            bubbleConfgDict.Add("maximum_on_board", charmKingLevel.properties.bubbleConfig.maximumOnBoard);
            bubbleConfgDict.Add("max_turns", charmKingLevel.properties.bubbleConfig.maxTurns);
            bubbleConfgDict.Add("total", charmKingLevel.properties.bubbleConfig.total);

            dict["barrel_config"] = new Dictionary<string, object>();
            var barrelConfigDict = (Dictionary<string, object>)dict["barrel_config"];
            // The barrel and buried crystal flags are written as "0"/"1" strings, but the
            // daily-challenge flag is written as lowercase "true"/"false"; ConvertToBool reads
            // both forms on import.
            barrelConfigDict.Add("active", System.Convert.ToInt32(charmKingLevel.properties.isBarrelConfigActive).ToString());

            dict["buried_crystal_config"] = new Dictionary<string, object>();
            var burriedCrystalConfigDict = (Dictionary<string, object>)dict["buried_crystal_config"];
            burriedCrystalConfigDict.Add("active", System.Convert.ToInt32(charmKingLevel.properties.isBurriedCrystalActive).ToString());

            dict["quest_config"] = new Dictionary<string, object>();
            var questConfgDict = (Dictionary<string, object>)dict["quest_config"];
            questConfgDict.Add("is_valid_for_daily_challenge", charmKingLevel.properties.questConfig.isValidForDailyChallenge.ToString().ToLower());
            questConfgDict.Add("difficulty", charmKingLevel.properties.questConfig.difficulty.ToString());
            questConfgDict.Add("daily_challenge_weight", charmKingLevel.properties.questConfig.dailyChangeWeight);
            questConfgDict.Add("daily_challenge_reward", charmKingLevel.properties.questConfig.dailyChangeReward);
            questConfgDict.Add("max_progression_reward", charmKingLevel.properties.questConfig.maxProgressionReward);

            var availableBoosts = new List<object>();
            foreach (var val in charmKingLevel.properties.availablePreGameBoosts)
            {
                availableBoosts.Add(PreGameBoostInvertMap[val]);
            }

            dict["available_pre_game_boosts"] = availableBoosts;

            dict["layout_map"] = ExportMap(level);
            return Plist.writeXml(dict);
        }

        /// <summary>
        /// Produces one comma-joined string per row of the first board, each ending with an extra
        /// ",0". For a three-column row with codes 1, 5 and 0, the line is "1,5,0,0".
        /// </summary>
        public static List<object> ExportMap(Level level)
        {
            var map = new List<object>();
            // Keyed by tile, this holds codes that replace Tile2XmlExportCode's result for the
            // tiles covered by a preceding "260".
            var disabledTiles = new Dictionary<Tile, string>();
            for (var r = 0; r < level.boards[0].rowCount; r++)
            {
                var line = string.Empty;
                for (var c = 0; c < level.boards[0].colCount; c++)
                {
                    string text = null;
                    var tile = level.boards[0].tiles[r, c];
                    if (disabledTiles.ContainsKey(tile))
                    {
                        text = disabledTiles[tile];
                    } else {
                        text = Tile2XmlExportCode(level.boards[0].tiles[r, c], level);
                    }
                    
                    // Once a tile exports as "260", the tiles to its right, below and below-right
                    // are recorded. When the loop reaches them, they are written as "261", "262"
                    // and "263" instead of their own codes. The right-hand tile comes later in the
                    // same row and the other two in the next row.
                    if (text == "260")
                    {
                        disabledTiles[level.boards[0].tiles[r, c + 1]] = "261";
                        disabledTiles[level.boards[0].tiles[r + 1, c]] = "262";
                        disabledTiles[level.boards[0].tiles[r + 1, c + 1]] = "263";
                    }
                    line += text;
                    if (c != level.boards[0].colCount - 1)
                        line += ",";
                }
                // Import stops reading at colCount, so it ignores this extra entry.
                line += ",0";
                map.Add(line);
            }
            return map;
        }

        /// <summary>
        /// Encodes one tile as a piece code plus an optional "_" and cell code, the inverse of the
        /// parsing in Import.
        /// </summary>
        private static string Tile2XmlExportCode(Tile gridTile, Level level)
        {
            int exportCode = 0;

            // Tiles with no layers, and tiles without a grid item, export as "0", which Import
            // treats as empty.
            if (gridTile.layers == null || gridTile.layers.Count == 0)
            {
                return "0";
            }

            bool hasSpawnLayer = false;
            bool hasCell = false;
            bool hasTopCell = false;
            bool hasPiece = false;
            bool hasGrid = false;

            int cellIndex = -1;
            int topCellIndex = -1;
            int pieceIndex = -1;
            int networkIndex = -1;

			string network = string.Empty;

            // Entries with a null itemCode are ignored. If a layer appears more than once, the
            // last index is used.
            for (int i = 0; i < gridTile.layers.Count; i++)
            {
                if (gridTile.layers[i].itemCode == null)
                {
                    continue;
                }

                if(gridTile.layers[i].layer == "grid")
                {
                    hasGrid = true;
                }else if (gridTile.layers[i].layer == level.config.spawnLayer)
                    {
                        hasSpawnLayer = true;
					}
                    else if (gridTile.layers[i].layer == "cell")
                    {
                        hasCell = true;
                        cellIndex = i;
                    }
                    else if (gridTile.layers[i].layer == "piece")
                    {
                        hasPiece = true;
                        pieceIndex = i;
                    }
                    else if (gridTile.layers[i].layer == "cell_top")
                    {
                        hasTopCell = true;
                        topCellIndex = i;
                    }
            }

            if (!hasGrid)
            {
                return "0";
            }
            
            // Chooses the cell part of the code. A cell alone uses its exportCode. A cell under a
            // cell_top uses the cell's exportCodeWithNet and ignores the top item's own code. A
            // cell_top alone uses its exportCode, and -1 means no suffix.
            if (hasCell && !hasTopCell)
            {
                networkIndex = CharmKingImporterExporter.GetEditorDescByItemCode(gridTile.layers[cellIndex].itemCode).exportCode;
            } else if (hasCell && hasTopCell)
            {
                networkIndex = CharmKingImporterExporter.GetEditorDescByItemCode(gridTile.layers[cellIndex].itemCode).exportCodeWithNet;
            } else if (!hasCell && hasTopCell)
            {
                networkIndex = CharmKingImporterExporter.GetEditorDescByItemCode(gridTile.layers[topCellIndex].itemCode).exportCode;
            } else if (!hasCell && !hasTopCell) {
                networkIndex = -1;
            }

            // Worked case: a piece with exportCode 5 on a spawn tile, plus a cell whose
            // exportCodeWithNet is 12, gives 5 + 3000 and the string "3005_12". A tile holding
            // only a grid item gives "1".
            exportCode = (hasPiece ? CharmKingImporterExporter.GetEditorDescByItemCode(gridTile.layers[pieceIndex].itemCode).exportCode : 1);
            exportCode += (hasSpawnLayer ? 3000 : 0);
            if (networkIndex != -1)
            {
                network = "_" + networkIndex;
            }

            return exportCode.ToString() + network;
        }
	}
}
