/*
 * Turns navigation keys into main menu tab switches. ParseNavigateToTarget reads a key from
 * TGConfig at a node path with ".navigate_to_target" appended. RequestDirectNavigation(string)
 * finds the key in NavigationTargetMap and passes the matching enum to the enum overload. That
 * overload simulates a bottom-bar button click and registers a navigation analytics event. Five
 * keys are mapped by default, one per destination other than None.
 */
using System.Collections.Generic;
using System;
using SyleRex.TG;

public class DirectNavigationAssistant : MonoSingleton<DirectNavigationAssistant>
{
    #region Data
    /// <summary>
    /// Appended directly to the root path, so "root.node" is looked up as
    /// "root.node.navigate_to_target".
    /// </summary>
    public const string directNavigationNode = ".navigate_to_target";

    [Serializable]
    public class StringDirectNavigationTargetAssociation
    {
        /// <summary>
        /// Compared with == against the requested key, so matching is exact and case-sensitive.
        /// </summary>
        public string TargetKey;
        public DirectNavigationTarget Target;
    }

    public enum DirectNavigationTarget
    {
        /// <summary>
        /// Doubles as the "not found" result in RequestDirectNavigation(string) and has no case in
        /// the switch.
        /// </summary>
        None,
        MainMap,
        Shop,
        Collections,
        Hub,
        Social
    }

    /// <summary>
    /// The lookup stops at the first matching entry, so a later entry with the same key is never
    /// used.
    /// </summary>
    public List<StringDirectNavigationTargetAssociation> NavigationTargetMap = new List<StringDirectNavigationTargetAssociation>()
    {
        new StringDirectNavigationTargetAssociation()
        {
            TargetKey = "tales_hub_screen",
            Target = DirectNavigationTarget.Hub
        },
        new StringDirectNavigationTargetAssociation()
        {
            TargetKey = "mainmap_screen",
            Target = DirectNavigationTarget.MainMap
        },
        new StringDirectNavigationTargetAssociation()
        {
            TargetKey = "shop_screen",
            Target = DirectNavigationTarget.Shop
        },
        new StringDirectNavigationTargetAssociation()
        {
            TargetKey = "collections_screen",
            Target = DirectNavigationTarget.Collections
        },
        new StringDirectNavigationTargetAssociation()
        {
            TargetKey = "social_screen",
            Target = DirectNavigationTarget.Social
        },
    };
    #endregion

    public string ParseNavigateToTarget(string rootNodePath)
    {
        string resultStr = string.Empty;
        // When the node is missing, the default string.Empty is returned; the bool result of
        // TryGetString is not checked.
        TGConfig.TryGetString($"{rootNodePath}{directNavigationNode}", out resultStr, string.Empty);
        return resultStr;
    }

    public void RequestDirectNavigation(string targetKey)
    {
        DirectNavigationTarget target = DirectNavigationTarget.None;
        for (int i = 0; i < NavigationTargetMap.Count; i++)
        {
            if(NavigationTargetMap[i].TargetKey == targetKey)
            {
                target = NavigationTargetMap[i].Target;
                break;
            }
        }

        // An unknown or empty key logs an error and returns without navigating.
        if(target == DirectNavigationTarget.None)
        {
            Log.Error("Unable to find target for direct target navigation key {0}", targetKey);
            return;
        }

        RequestDirectNavigation(target);
    }

    public void RequestDirectNavigation(DirectNavigationTarget target)
    {
        // Each case clicks the matching bottom-bar button type and records Collections as the
        // origin for every destination, including Collections itself.
        switch (target)
        {
            case DirectNavigationTarget.Hub:
                MainMenuBottomBarController.PerformClick(typeof(MainMenuTaleButton));
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<DirectNavigationEventMonitor>(
                    DirectNavigationEventMonitor.DirectNavigationEventArgs.Create(DirectNavigationEventMonitor.NavigationOrigin.Collections, DirectNavigationEventMonitor.NavigationDestination.TalesHub));
                break;
            case DirectNavigationTarget.MainMap:
                MainMenuBottomBarController.PerformClick(typeof(MainMenuMapButton));
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<DirectNavigationEventMonitor>(
                    DirectNavigationEventMonitor.DirectNavigationEventArgs.Create(DirectNavigationEventMonitor.NavigationOrigin.Collections, DirectNavigationEventMonitor.NavigationDestination.MainMap));
                break;
            case DirectNavigationTarget.Collections:
                MainMenuBottomBarController.PerformClick(typeof(MainMenuCollectionsButton));
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<DirectNavigationEventMonitor>(
                    DirectNavigationEventMonitor.DirectNavigationEventArgs.Create(DirectNavigationEventMonitor.NavigationOrigin.Collections, DirectNavigationEventMonitor.NavigationDestination.Collections));
                break;
            case DirectNavigationTarget.Shop:
                MainMenuBottomBarController.PerformClick(typeof(MainMenuShopButton));
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<DirectNavigationEventMonitor>(
                    DirectNavigationEventMonitor.DirectNavigationEventArgs.Create(DirectNavigationEventMonitor.NavigationOrigin.Collections, DirectNavigationEventMonitor.NavigationDestination.Shop));
                break;
            case DirectNavigationTarget.Social:
                MainMenuBottomBarController.PerformClick(typeof(MainMenuSocialButton));
                MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<DirectNavigationEventMonitor>(
                    DirectNavigationEventMonitor.DirectNavigationEventArgs.Create(DirectNavigationEventMonitor.NavigationOrigin.Collections, DirectNavigationEventMonitor.NavigationDestination.Social));
                break;
            // None and any value outside the listed cases do nothing.
            default: break;
        }
    }
}
