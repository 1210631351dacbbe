/*
 * Serializable description of one UI dialog: its name, panel lists, bundled asset reference, and
 * its priority, unloading, button interaction, popup, UI root tag and loading settings (AUTO_SYNC
 * by default). DialogPanel reads Name and InteractionType to set up its buttons, and UnloadType to
 * decide whether it may be unloaded.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

[Serializable]
public class Dialog
{
    public string Name;
    public List<string> Panels = new List<string>();
    public List<string> IgnorePanels = new List<string>();
    public AssetByGuidBundleReference BundledAssetReference;
    public bool IgnoreForPrevious;
    public int Priority;
    public UIAssistant.UnloadBehaviour UnloadType;
    public UIAssistant.ButtonInteractionsType InteractionType;
    public bool ShownAsPopup;
    public string UIRootTag = "UI";
    public UIAssistant.LoadingType LoadingType = UIAssistant.LoadingType.AUTO_SYNC;
}
