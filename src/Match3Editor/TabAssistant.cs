/*
 * Keeps one tab button per open level. OpenTab creates the button, makes a click switch to the
 * level and its close button close it, and stores the button on level.tab. CloseTab and Refresh
 * find a level's button by comparing with that reference. Refresh marks the given level's tab as
 * active, with an asterisk in front when it is unsaved, and dims every other tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TabAssistant : MonoSingleton<TabAssistant>
    {
        public Color activeTabColor;
        public Color deactiveTabColor;

        private List<GameObject> tabs = new List<GameObject>();

        public void Init()
        {
        }

        public void OpenTab(Level level)
        {
            GameObject tabButton = Instantiate(MonoSingleton<EditorAssistant>.Instance.tabButton);
            tabButton.transform.SetParent(gameObject.transform, false);
            tabButton.name = level.name;

            // Keeps the new-tab button, when present, after every level tab.
            Transform tabButtonNew = gameObject.transform.Find("TabButtonNew");
            if(tabButtonNew)
            {
                tabButtonNew.SetAsLastSibling();
            }

            tabButton.GetComponentInChildren<Text>().text = level.name;
            tabButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                MonoSingleton<LevelAssistant>.Instance.SwitchLevel(level);
            });

            tabButton.transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                MonoSingleton<LevelAssistant>.Instance.CloseLevel(level);
            });

            tabs.Add(tabButton);
            level.tab = tabButton;
        }

        /// <summary>
        /// Moves to the neighbouring level in LevelAssistant's order, wrapping at the ends: with
        /// three levels and the last active, direction 1 selects levels[0]. With one level or none
        /// it does nothing.
        /// </summary>
        public void SwitchTab(int direction)
        {
            List<Level> levels = MonoSingleton<LevelAssistant>.Instance.levels;
            if (levels.Count <= 1)
            {
                return;
            }

            int currentTabIndex = MonoSingleton<LevelAssistant>.Instance.levels.IndexOf(MonoSingleton<LevelAssistant>.Instance.GetActiveLevel());
            if (direction == 1 && currentTabIndex == levels.Count - 1)
            {
                MonoSingleton<LevelAssistant>.Instance.SwitchLevel(levels[0]);
            }
            else if (direction == -1 && currentTabIndex == 0)
            {
                MonoSingleton<LevelAssistant>.Instance.SwitchLevel(levels[levels.Count - 1]);
            }
            else
            {
                currentTabIndex += direction;
                MonoSingleton<LevelAssistant>.Instance.SwitchLevel(levels[currentTabIndex]);
            }
        }

        public void CloseTab(Level level)
        {
            foreach (GameObject tb in tabs)
            {
                if (tb == level.tab)
                {
                    // The break right after Remove is needed, since the foreach would throw on its
                    // next step over the changed list.
                    tabs.Remove(tb);
                    Destroy(tb);
                    break;
                }
            }
        }

        public void Refresh(Level level)
        {
            foreach (GameObject tb in tabs)
            {
                if (tb == level.tab)
                {
                    tb.name = level.name;
                    // An unsaved level named Level1 shows as "*Level1".
                    tb.GetComponentInChildren<Text>().text = (level.isUnsaved ? "*" : string.Empty) + level.name;
                    tb.GetComponent<Image>().color = activeTabColor;
                }
                else
                {
                    tb.GetComponent<Image>().color = deactiveTabColor;
                }
            }
        }
    }
}
