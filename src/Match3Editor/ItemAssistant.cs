/*
 * Builds the editor's layer rows and palette buttons for each game type from its config, then
 * shows only those matching the active level and the selected layer. CreateItems makes one row per
 * configured layer, whose toggles write editability and visibility back into its Layer, and one
 * button per EditorContentDescription on the config's content objects. Clicking a row moves the
 * shared scroll view directly below it and filters the buttons to that layer. Refresh hides rows
 * of other game types, rebuilds the spawn-group buttons from the level and opens the scroll under
 * the piece layer. Init only creates CharmKing entries, and the getters index the dictionaries
 * directly, so they throw for any other game type.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ItemAssistant : MonoSingleton<ItemAssistant>
    {
        public GameObject spawnGroupItem;
        /// <summary>
        /// Instantiated once per spawn group; needs a child named "Image" plus
        /// EditorContentDescription, Button and ItemTooltipEventHandler components.
        /// </summary>
        public GameObject spawnButtonItem;
        /// <summary>
        /// Instantiated per spawn group only when the config sets addRandomPieceForSpawnGroups;
        /// needs the same child and components.
        /// </summary>
        public GameObject spawnButtonRandomPieceItem;

        /// <summary>
        /// Layer rows per game type in config order, so each sortingIndex equals its list position.
        /// </summary>
        private Dictionary<GameType, List<Layer>> layersByGameType = new Dictionary<GameType, List<Layer>>();

        /// <summary>
        /// Every palette button built per game type; buttons are hidden or shown by
        /// UpdateItemScrollContent rather than removed.
        /// </summary>
        private Dictionary<GameType, List<Item>> itemsByGameType = new Dictionary<GameType, List<Item>>();
        /// <summary>
        /// One scroll view shared by all layers; its sibling position among the rows places it
        /// under the selected row.
        /// </summary>
        public GameObject itemScrollObject;

        /// <summary>
        /// Layer whose buttons are shown, or empty when no level is open; RefreshSpawnItems reads
        /// it to decide whether to re-filter.
        /// </summary>
        public string currentScrollContentLayer;

        public void Init()
        {
            CreateItems(GameType.CharmKing);
        }

        private void CreateItems(GameType type)
        {
            GameConfig gameConfig = MonoSingleton<EditorAssistant>.Instance.GetConfig(type);

            #region Layers

            layersByGameType[type] = new List<Layer>();

            for (int i = 0; i < gameConfig.layers.Count; i++)
            {
                string layerName = gameConfig.layers[i];

                Layer layer = new Layer();

                layer.name = layerName;
                layer.sortingIndex = i;
                layer.line = Instantiate(MonoSingleton<EditorAssistant>.Instance.layerLine);
                layer.line.transform.SetParent(gameObject.transform, false);
                // The row is activated before GetComponentInChildren, which skips inactive
                // children by default, then deactivated so rows stay hidden until Refresh shows
                // those of the level's type.
                layer.line.SetActive(true);
                layer.line.name = type + " - " + layerName;
                layer.line.GetComponentInChildren<Text>().text = layerName;
                layer.line.SetActive(false);

                Button button = layer.line.transform.Find("Text").GetComponent<Button>();

                // The lambda captures this iteration's layer and type. Example: rows at 0, 1, 2
                // and scroll at 3; clicking row 0 moves the scroll to 1. Clicking the last row,
                // now at 3, with the scroll at 1 sets index 3; removing the scroll first shifts
                // that row to 2, so it lands directly after it. A row that already has the scroll
                // below it does nothing.
                button.onClick.AddListener(() =>
                {
                    int itemScrollIndex = itemScrollObject.transform.GetSiblingIndex();
                    int clickIndex = layer.line.transform.GetSiblingIndex();

                    if (itemScrollIndex != clickIndex + 1)
                    {
                        itemScrollObject.transform.SetSiblingIndex(clickIndex + (itemScrollIndex > clickIndex ? 1 : 0));

                        UpdateItemScrollContent(type, layer.name);
                    }
                });

                Toggle editable = layer.line.transform.Find("ToggleEditable").GetComponent<Toggle>();

                editable.onValueChanged.AddListener((val) =>
                {
                    // The toggle is inverted: on means the layer cannot be edited.
                    layer.isEditable = !val;
                });

                layer.SetEditable(true);

                Toggle visible = layer.line.transform.Find("ToggleVisible").GetComponent<Toggle>();

                visible.onValueChanged.AddListener((val) =>
                {
                    layer.isVisible = val;
                    MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().UpdateLayerVisibility(layer);
                });

                // Reads the toggle's current state so the Layer matches the UI without waiting for
                // a change event.
                layer.isVisible = visible.isOn;

                layersByGameType[type].Add(layer);
            }

            #endregion

            #region Items

            itemsByGameType[type] = new List<Item>();

            Transform parent = itemScrollObject.GetComponent<ScrollRect>().content.transform;

            // The scroll starts after every row.
            itemScrollObject.transform.SetAsLastSibling();

            foreach (GameObject contentObj in gameConfig.contentLoader.GetContents())
            {
                // Null entries and objects without descriptions produce no button.
                if (!contentObj)
                    continue;

                EditorContentDescription[] descriptions = contentObj.GetComponents<EditorContentDescription>();

                if (descriptions.Length == 0)
                    continue;

                // One button per description, so one content object can yield several items.
                foreach (EditorContentDescription desc in descriptions)
                {
                    Item item = new Item();

                    item.desc = desc;
                    item.button = Instantiate(MonoSingleton<EditorAssistant>.Instance.itemButton);
                    item.button.transform.SetParent(parent.transform, false);

                    item.button.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        MonoSingleton<ToolboxAssistant>.Instance.SetBrush(item.desc.code);
                    });
                    // Setting name on a component renames its GameObject, so the button object is
                    // named after the item code.
                    item.button.GetComponent<ItemTooltipEventHandler>().name = item.desc.code;
                    item.button.SetActive(false);

                    item.image = Instantiate(MonoSingleton<EditorAssistant>.Instance.itemImage);

                    var imgComp = item.image.GetComponent<Image>();

                    // Without fitImage the anchors collapse to the centre and the
                    // ContentSizeFitter sizes the image to its preferred size instead of following
                    // the prefab's anchors.
                    if (!item.desc.fitImage)
                    {
                        RectTransform imgRect = item.image.GetComponent<RectTransform>();
                        imgRect.anchorMax = new Vector2(0.5f, 0.5f);
                        imgRect.anchorMin = new Vector2(0.5f, 0.5f);

                        var csf = item.image.AddComponent<ContentSizeFitter>();
                        csf.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                        csf.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
                    }

                    if (desc.sprite)
                    {
                        imgComp.sprite = desc.sprite;
                    }
                    else
                    {
                        // Without its own sprite, the item takes sprite and tint from the content
                        // object's first SpriteRenderer; with none, both new objects are destroyed
                        // and the item is never added.
                        var spriteRend = contentObj.GetComponentInChildren<SpriteRenderer>();

                        if (spriteRend == null)
                        {
                            Destroy(item.button);
                            Destroy(item.image);
                            continue;
                        }
                        else
                        {
                            imgComp.sprite = spriteRend.sprite;
                            imgComp.color = spriteRend.color;
                        }
                    }

                    item.image.transform.SetParent(item.button.transform, false);

                    itemsByGameType[type].Add(item);
                }
            }

            #endregion
        }

        public void Refresh(Level level)
        {
            // A null level maps to GameType.None, which hides every row, the scroll and every
            // button.
            GameType type = level != null ? level.type : GameType.None;

            foreach (var kvp in layersByGameType)
                foreach (var layerButton in kvp.Value)
                    layerButton.line.SetActive(kvp.Key == type);

            if (type == GameType.None)
            {
                itemScrollObject.SetActive(false);
                // No dictionary key is None, so every button is hidden and the current layer
                // becomes empty.
                UpdateItemScrollContent(type, string.Empty);
            }
            else
            {
                RefreshSpawnItems(level);

                itemScrollObject.SetActive(true);

                // Same sibling arithmetic as the row click, but applied unconditionally so the
                // scroll always opens under the piece layer.
                Layer layer = layersByGameType[level.type].Find(l => l.name == level.config.pieceLayer);

                int scrollIdx = itemScrollObject.transform.GetSiblingIndex();
                int idx = layer.line.transform.GetSiblingIndex();
                itemScrollObject.transform.SetSiblingIndex(idx + (scrollIdx > idx ? 1 : 0));

                UpdateItemScrollContent(type, level.config.pieceLayer);
            }
        }

        /// <summary>
        /// A button shows only if its game type, its layer and its placeable flag all match. The
        /// scroll then takes the panel height left after all rows, assuming every row is as tall as
        /// the first: a 600 panel with 5 rows of 40 gives 400.
        /// </summary>
        public void UpdateItemScrollContent(GameType type, string layer)
        {
            currentScrollContentLayer = layer;

            foreach (var kvp in itemsByGameType)
                foreach (Item item in kvp.Value)
                    item.button.SetActive(kvp.Key == type && item.desc.layer == layer && item.desc.placeable);

            if (type == GameType.None)
                return;

            int layerCount = layersByGameType[type].Count;

            float layerButtonHeight = 0;

            if (layerCount > 0)
                layerButtonHeight = layersByGameType[type][0].line.GetComponent<RectTransform>().rect.height;

            float contentHeight = gameObject.GetComponent<RectTransform>().rect.height;

            itemScrollObject.GetComponent<LayoutElement>().preferredHeight = contentHeight - layerCount * layerButtonHeight;
        }

        public void RefreshSpawnItems(Level level)
        {
            string spawnLayerName = level.config.spawnLayer;
            string itemsLayerName = level.config.pieceLayer;

            // FindAll returns separate lists, so removing from the stored list inside these loops
            // is allowed.
            var items = itemsByGameType[level.type].FindAll(i => i.desc.layer == spawnLayerName);

            foreach (Item i in items)
            {
                Destroy(i.button);
                Destroy(i.image);

                itemsByGameType[level.type].Remove(i);
            }

            // Matches any code containing the random-item name, including items from the config,
            // not only ones built here.
            var randomPieceItems = itemsByGameType[level.type].FindAll(i => i.desc.code.Contains(SpawnGroupAssistant.SPAWN_RANDOM_ITEM_NAME));

            foreach (Item i in randomPieceItems)
            {
                Destroy(i.button);
                Destroy(i.image);

                itemsByGameType[level.type].Remove(i);
            }

            Transform parent = itemScrollObject.GetComponent<ScrollRect>().content.transform;

            for (int j = 0; j < level.spawnGroups.Count; j++)
            {
                SpawnGroup spawn = level.spawnGroups[j];

                Item item = new Item();

                item.button = Instantiate(spawnButtonItem);
                item.image = item.button.transform.Find("Image").gameObject;

                item.desc = item.button.GetComponent<EditorContentDescription>();
                item.desc.layer = spawnLayerName;
                // The code carries the group's index in level.spawnGroups, so reordering the
                // groups changes which code names which group.
                item.desc.code = SpawnGroupAssistant.SPAWN_LAYER_ITEM_NAME + j;

                Image comp = item.image.GetComponent<Image>();
                // spawn.colorIndex must be a valid index into colorList.
                comp.color = MonoSingleton<SpawnGroupAssistant>.Instance.colorList[spawn.colorIndex];
                // Copying the sprite into desc lets code that reads desc.sprite show the spawn
                // icon.
                item.desc.sprite = comp.sprite;

                // With random pieces each group takes two slots at the top of the content: group 2
                // goes to 4 and its random piece to 5; without them group j goes to j.
                int index = level.config.addRandomPieceForSpawnGroups ? j * 2 : j;

                item.button.transform.SetParent(parent.transform, false);
                item.button.transform.SetSiblingIndex(index);

                item.button.GetComponent<Button>().onClick.AddListener(() =>
                {
                    MonoSingleton<ToolboxAssistant>.Instance.SetBrush(item.desc.code);
                });

                item.button.GetComponent<ItemTooltipEventHandler>().name = item.desc.code;
                item.button.SetActive(false);

                itemsByGameType[level.type].Add(item);

                if (level.config.addRandomPieceForSpawnGroups)
                {
                    Item itemPiece = new Item();

                    itemPiece.button = Instantiate(spawnButtonRandomPieceItem);
                    itemPiece.image = itemPiece.button.transform.Find("Image").gameObject;

                    itemPiece.desc = itemPiece.button.GetComponent<EditorContentDescription>();
                    // The random piece sits on the piece layer, so it is listed with the ordinary
                    // pieces, not the spawn layer.
                    itemPiece.desc.layer = itemsLayerName;
                    itemPiece.desc.code = SpawnGroupAssistant.SPAWN_RANDOM_ITEM_NAME + j;

                    Image comp1 = itemPiece.image.GetComponent<Image>();
                    comp1.color = MonoSingleton<SpawnGroupAssistant>.Instance.colorList[spawn.colorIndex];
                    itemPiece.desc.sprite = comp1.sprite;

                    itemPiece.button.transform.SetParent(parent.transform, false);
                    itemPiece.button.transform.SetSiblingIndex(index + 1);

                    itemPiece.button.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        MonoSingleton<ToolboxAssistant>.Instance.SetBrush(itemPiece.desc.code);
                    });

                    itemPiece.button.GetComponent<ItemTooltipEventHandler>().name = itemPiece.desc.code;
                    itemPiece.button.SetActive(false);

                    itemsByGameType[level.type].Add(itemPiece);
                }
            }

            // New buttons start hidden, so re-filtering is needed only when one of the two
            // affected layers is on screen.
            if (currentScrollContentLayer == spawnLayerName)
            {
                UpdateItemScrollContent(level.type, spawnLayerName);
            }
            else if (currentScrollContentLayer == itemsLayerName)
            {
                UpdateItemScrollContent(level.type, itemsLayerName);
            }

            // Called after the item list changes so the quick-find list matches it.
            MonoSingleton<QuickFindController>.Instance.Refresh(level.type);
        }

        #region Getters

        /// <summary>
        /// Returns the stored list itself, so changes by the caller alter this class's state.
        /// </summary>
        public List<Layer> GetLayersByGameType(GameType type)
        {
            return layersByGameType[type];
        }
        
        public Layer GetLayerByName(GameType type, string name)
        {
            return layersByGameType[type].Find(l => l.name == name);
        }

        public List<Item> GetItemsByGameType(GameType type)
        {
            return itemsByGameType[type];
        }

        /// <summary>
        /// First item whose code matches exactly, or null.
        /// </summary>
        public Item GetItemByCode(string code, GameType gameType)
        {
            foreach (Item item in itemsByGameType[gameType])
            {
                if (item.desc.code == code)
                {
                    return item;
                }
            }

            return null;
        }

        public Item GetItemByLayer(string layerName, GameType gameType)
        {
            // First item on that layer in list order, or null; spawn buttons are appended after
            // config items.
            return itemsByGameType[gameType].FirstOrDefault(item => item.desc.layer == layerName);
        }

        #endregion
    }
}
