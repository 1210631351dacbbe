/*
 * Defines the CharmKing level type. It binds itself to the CharmKing editor config and a
 * properties object on construction and again after deserialization. Check validates level content
 * and gathers readable problems into a list instead of throwing. It covers boards, targets, spawn
 * groups, move count, bubble limits, pre-placed matches, dragon placement and the targets some
 * event pieces require. CreateStandartLayout fills each board with a default layout and adds one
 * random spawn group plus the three pre-game boosts that CharmKingImporterExporter can export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

namespace Match3Editor
{
	[Serializable]
	public class CharmKingLevel : Level
	{
		/// <summary>
		/// Every Init assigns this to version, including after deserialization, so a loaded level
		/// always reports this value.
		/// </summary>
		public static readonly int LATEST_VERSION = 0;
        public CharmKingLevelPropertiesData properties;

		/// <summary>
		/// The seven pieces placed in the spawn group of a new standard layout.
		/// </summary>
		public static readonly List<string> StandardPieceNames = new List<string>()
		{
			"piece_bean",
			"piece_butterfly",
			"piece_cloud",
            "piece_crystal",
            "piece_honey",
			"piece_feather",
            "piece_mushroom",
        };
        
        public CharmKingLevel() : base()
		{
			Init();
		}

		/// <summary>
		/// Runs after deserialization so that Init reassigns config and creates properties when the
		/// stream held none; an existing properties object is kept.
		/// </summary>
		[OnDeserialized]
		private void DeserializationHandler(StreamingContext context)
		{
            Init();
        }

        /// <summary>
        /// Called from the constructor and after deserialization. base.Init runs first, and the
        /// null check keeps any properties already set.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            version = LATEST_VERSION;
            config = MonoSingleton<EditorAssistant>.Instance.GetConfig(GameType.CharmKing);
            if (this.properties == null)
            {
                this.properties = new CharmKingLevelPropertiesData();
            }
        }

	    /// <summary>
	    /// Returns every problem found as a message, and an empty list means the level passed.
	    /// Target and spawn checks look only at the first board and the first spawn group, while
	    /// the piece checks walk every tile of every board.
	    /// </summary>
	    public override List<string> Check()
	    {
            List<string> res = new List<string>();
            if(boards.Count == 0)
            {
                res.Add(config.name + " " + name + " : has no board!");
            }

            if (boards.Count != 0)
            {
                if (boards[0].targets.Count == 0)
                {
                    res.Add(config.name + " " + name + " : has no target!");
                }
                else
                {
                    // Collects names that appear more than once among the targets; only the first
                    // duplicated name is reported.
                    var targetDuplicates = boards[0].targets.GroupBy(c => c.name).Where(g => g.Skip(1).Any()).SelectMany(c => c).ToList();
                    if (targetDuplicates.Count > 0)
                    {
                        res.Add(config.name + " " + name + " : " + targetDuplicates[0].name + " selected as target more than once!");
                    }
                }
            }

            if (spawnGroups.Count == 0)
            {
                res.Add(config.name + " " + name + " : has no spawn group!");
            }
            else if (spawnGroups[0].elements.Count == 0)
            {
                res.Add(config.name + " " + name + " : spawn group has no element!");
            }
            else
            {
                var spawnDuplicates = spawnGroups[0].elements.GroupBy(c => c.name).Where(g => g.Skip(1).Any()).SelectMany(c => c).ToList();
                if (spawnDuplicates.Count > 0)
                {
                    res.Add(config.name + " " + name + " : " + spawnDuplicates[0].name + " added to spawn group more than once!");
                }
            }

            // Move count and bubble messages carry no level name, unlike the messages above.
            if (properties.moveCount <= 0)
            {
                res.Add("Move Count has to be greater than zero!");
            }

            if (properties.bubbleConfig.maximumOnBoard < properties.bubbleConfig.minimumOnBoard)
            {
                res.Add("Bubble config maximumOnBoard cannot be less then minimumOnBoard");
            }
            // Pieces that can form a match. An enchanted variant counts as continuing its base
            // piece's run because the neighbour test below uses substring Contains.
            var matchablePieceCodes = new List<string>()
            {
                "piece_bean", "piece_butterfly", "piece_cloud", "piece_crystal",
                "piece_honey", "piece_feather", "piece_mushroom", "piece_fruit", "piece_heart",
                "piece_bean_enchanted", "piece_butterfly_enchanted", "piece_cloud_enchanted", "piece_crystal_enchanted",
                "piece_honey_enchanted", "piece_feather_enchanted", "piece_mushroom_enchanted", "piece_fruit_enchanted", "piece_heart_enchanted", "piece_barrel"
            };
            foreach (var board in boards)
            {
                foreach (var tile in board.tiles)
                {
                    if (!tile.itemsByLayer.ContainsKey(config.pieceLayer))
                        continue;

                    // Only tiles with an item in the config's piece layer reach the piece checks.
                    var code = tile.itemsByLayer[config.pieceLayer];
                    if (matchablePieceCodes.Contains(code))
                    {
                        // progress counts the horizontal run and vrtM the vertical run, both
                        // including this tile. hrzM is reused as the step distance in all four
                        // scans.
                        int hrzM = 0;
                        int vrtM = 1;
                        int progress = 1;

                        // A neighbour matches when it exists, holds a matchable piece and has a
                        // code containing this tile's code. The test is one-way:
                        // piece_bean_enchanted continues a piece_bean run, but piece_bean does not
                        // continue a piece_bean_enchanted run.
                        Func<string, Tile, bool> checker = (c, t) => {
                            return t != null && t.itemsByLayer.ContainsKey(config.pieceLayer) && 
                                t.itemsByLayer[config.pieceLayer].Contains(c) && matchablePieceCodes.Contains(t.itemsByLayer[config.pieceLayer]);
                        };
                        
                        hrzM = 1;
                        while (true)
                        {
                            var neighbour = board.colCount > tile.col + hrzM ? board.tiles[tile.row, tile.col + hrzM] : null;
                            if (checker.Invoke(code, neighbour))
                            {
                                progress++;
                                hrzM++;
                            } else {
                                break;
                            }
                        }

                        hrzM = 1;
                        while (true)
                        {
                            var neighbour = tile.col - hrzM >= 0 ? board.tiles[tile.row, tile.col - hrzM] : null;
                            if (checker.Invoke(code, neighbour))
                            {
                                progress++;
                                hrzM++;
                            } else {
                                break;
                            }
                        }

                        hrzM = 1;
                        while (true)
                        {
                            var neighbour = board.rowCount > tile.row + hrzM ? board.tiles[tile.row + hrzM, tile.col] : null;
                            if (checker.Invoke(code, neighbour))
                            {
                                vrtM++;
                                hrzM++;
                            } else {
                                break;
                            }
                        }

                        hrzM = 1;
                        while (true)
                        {
                            var neighbour = tile.row - hrzM >= 0 ? board.tiles[tile.row - hrzM, tile.col] : null;
                            if (checker.Invoke(code, neighbour))
                            {
                                vrtM++;
                                hrzM++;
                            } else {
                                break;
                            }
                        }

                        // Example: a piece_bean with the same piece on both sides gives progress 3
                        // and is reported. Each tile whose own scans reach three adds its own
                        // message, so a run of three plain pieces yields three messages.
                        if (progress >= 3 || vrtM >= 3)
                        {
                            res.Add("There is a match on board at " + tile.tileGameObject.name);
                        }
                    }

                    // Dragon rules: the board needs a piece_dragon_coin_target target, and the
                    // dragon may not sit on the last row or column. Its own tile must hold exactly
                    // two layer entries, and the tiles right, below and below-right must hold
                    // exactly one each. None of the other five neighbours may hold another dragon.
                    if (code == "piece_dragon")
                    {
                        var coinTarget = board.targets.Find((btd) => btd.name == "piece_dragon_coin_target");
                        if(coinTarget == null)
                        {
                            res.Add("Targets should have a dragon coin");

                        }
                        // The tiles right, below and below-right must exist, so a dragon on the
                        // bottom row or right column is reported.
                        if (board.rowCount - 1 == tile.row || board.colCount - 1 == tile.col)
                        {
                            res.Add("Dragon piece at " + tile.tileGameObject.name + " is exceeds board limits");
                        }

                        Tile top = tile.row > 0 ? board.tiles[tile.row - 1, tile.col] : null;
                        Tile bottom = board.rowCount > tile.row + 1 ? board.tiles[tile.row + 1, tile.col] : null;
                        Tile left = tile.col > 0 ? board.tiles[tile.row, tile.col - 1] : null;
                        Tile right = board.colCount > tile.col + 1 ? board.tiles[tile.row, tile.col + 1] : null;

                        Tile topLeft = tile.row > 0 && tile.col > 0 ? board.tiles[tile.row - 1, tile.col - 1] : null;
                        Tile topRight = tile.row > 0 && board.colCount > tile.col + 1 ? board.tiles[tile.row - 1, tile.col + 1] : null;
                        Tile bottomLeft = board.rowCount > tile.row + 1 && tile.col > 0 ? board.tiles[tile.row + 1, tile.col - 1] : null;
                        Tile bottomRight = board.rowCount > tile.row + 1 && board.colCount > tile.col + 1 ? board.tiles[tile.row + 1, tile.col + 1] : null;

                        List<Tile> toBeEmptyTiles = new List<Tile>() { bottom, right, bottomRight };
                        List<Tile> toBeEmptyPieceTiles = new List<Tile>() { top, topLeft, topRight, left, bottomLeft };

                        if (tile.itemsByLayer.Count != 2)
                        {
                            res.Add("Dragon piece at " + tile.tileGameObject.name + " is conflicts with an item at " + tile.tileGameObject.name);
                        }

                        foreach (var emptyTile in toBeEmptyTiles)
                        {
                            if(emptyTile != null && emptyTile.itemsByLayer.Count != 1)
                            {
                                res.Add("Dragon piece at " + tile.tileGameObject.name + " is conflicts with an item at " + emptyTile.tileGameObject.name);
                            }
                        }

                        foreach (var emptyTile in toBeEmptyPieceTiles)
                        {
                            if (emptyTile != null && emptyTile.itemsByLayer.ContainsKey(config.pieceLayer) && emptyTile.itemsByLayer[config.pieceLayer] == "piece_dragon")
                            {
                                res.Add("Dragon piece at " + tile.tileGameObject.name + " conflicts with another dragon piece");
                            }
                        }
                    }

                    // Event pieces are matched by substring, so every code containing the name
                    // requires the listed target, and each such tile adds its own message.
                    if (code.Contains("piece_halloween_door"))
                    {
                        var target = board.targets.Find((btd) => btd.name == "piece_event_treat_target");
                        if (target == null)
                        {
                            res.Add("Targets should have a halloween door target (Candy Corn)");
                        }
                    }

                    if (code.Contains("piece_gift_box"))
                    {
                        var target = board.targets.Find((btd) => btd.name == "piece_candy_cane_target");
                        if (target == null)
                        {
                            res.Add("Targets should have a gift box target (Candy Cane)");
                        }
                    }
                    
                    if(code.Contains("piece_egg"))
                    {
                        var target = board.targets.Find((btd) => btd.name == "piece_event_bunny_target");
                        if (target == null)
                        {
                            res.Add("Targets should have an egg target (Bunny)");
                        }
                    }

                    if(code.Contains("piece_clam"))
                    {
                        var target = board.targets.Find((btd) => btd.name == "piece_event_pearl_target");
                        if (target == null)
                        {
                            res.Add("Targets should have a clam target (Pearl)");
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Intended for a fresh level, because every call adds another spawn group and three more
        /// boost entries.
        /// </summary>
        public override void CreateStandartLayout()
		{
            foreach (var b in boards)
            {
                CreateStandartLayoutForBoard(b);
            }
            var sg = new SpawnGroup();
            sg.type = "random";
            sg.colorIndex = MonoSingleton<SpawnGroupAssistant>.Instance.GetNextColorIndex(this);
            StandardPieceNames.ForEach((s) =>
            {
                var el = new SpawnGroupElement();
                el.name = s;
                sg.elements.Add(el);
            });
            this.spawnGroups.Add(sg);

            properties.availablePreGameBoosts.Add(CharmKingImporterExporter.Moves3);
            properties.availablePreGameBoosts.Add(CharmKingImporterExporter.MagicWand);
            properties.availablePreGameBoosts.Add(CharmKingImporterExporter.ArrowVolley);
        }

		/// <summary>
		/// Every tile gets the grid_default item and a piece_random_standard piece, and the top row
		/// also gets the spawn item of group 0. The board gets a single target of 50 piece_bean.
		/// </summary>
		public override void CreateStandartLayoutForBoard(Board b)
		{
            Item item = MonoSingleton<ItemAssistant>.Instance.GetItemByCode("grid_default", GameType.CharmKing);
            foreach (var tile in b.tiles)
            {
                tile.AddItem(item.desc.layer, item.desc.code, true);

                if (tile.row == 0)
                {
                    tile.AddItem(config.spawnLayer, SpawnGroupAssistant.SPAWN_LAYER_ITEM_NAME + 0, true);
                }

                tile.AddItem("piece", "piece_random_standard", true);
            }

            var beanTarget = new BoardTargetData();
            beanTarget.name = "piece_bean";
            beanTarget.count = 50;
            b.targets.Add(beanTarget);
        }

        /// <summary>
        /// Returns the properties field itself, so changes made through the result affect this
        /// level.
        /// </summary>
        public override object GetProperties()
        {
            return this.properties;
        }
    }
}
