/*
 * Base for booster behaviours. Enabling the component turns game input off through
 * ControlAssistant and disabling turns it back on, unless turnOffController is cleared. Activate
 * stores the triggering button and starts the subclass ActivateRoutine, and Deactivate starts
 * DeactivateRoutine. CanBeTarget decides per slot whether a boost can hit it. Subclasses use it to
 * overlay every non-target slot, and the shown overlays are tracked so HideShownOverlays hides and
 * forgets exactly those.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class IBoosterLogic : MonoBehaviour
{
    protected List<Slot> overlaySlots = new List<Slot>(100);
    protected BoosterButton boosterButton;

    public bool isEffectPlaying;
    public bool isStartingEffectPlaying;
    public bool turnOffController = true;

    #region Mono
    private void OnEnable() {
        if (turnOffController)
            TurnController(false);
    }

    private void OnDisable() {
        if (turnOffController)
            TurnController(true);
    }
    #endregion

    private void TurnController(bool b) {
        ControlAssistant.main.EnableGameInput(b);
    }

    public void Activate(BoosterButton buttonRef) {
        boosterButton = buttonRef;
        StartCoroutine(ActivateRoutine());
    }

    public void Deactivate() {
        StartCoroutine(DeactivateRoutine());
    }

    protected bool InputCheck() {
        // True only in the frame the first touch begins, and only when that touch is not over a UI
        // element.
        return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
    }

    public static bool CanBeTarget(Slot s, Boost.Type boost) {

        // A CRBChip decides on its own, so any blocks in its slot are ignored.
        if(s.chip && s.chip.chipType == "CRBChip"){
            return s.chip.logic.CanBeTargetOfBoost(boost);
        }

        // A block layer counts if it accepts the boost and either cannot hold a chip or holds one
        // now. For example, a targetable chip-holding block in an empty slot does not qualify.
        return 
        (
            (s.block  && s.block .CanBeTargetOfBoost(boost)  && (!s.block .CanItContainChip() || s.chip ))
            ||
            (s.blockTop && s.blockTop.CanBeTargetOfBoost(boost) && (!s.blockTop.CanItContainChip() || s.chip ))
            ||
            (s.blockBottom && s.blockBottom.CanBeTargetOfBoost(boost) && (!s.blockBottom.CanItContainChip() || s.chip ))
            ||
            (s.chip && s.chip.logic.CanBeTargetOfBoost(boost))
        );
    }

    protected void ShowOverlayOnNonTargetSlots(Boost.Type boost)
    {
        var slots = Slot.GetFiltered(s => !CanBeTarget(s, boost));
        for (int i = 0; i < slots.Count; i++) {
            Slot slot = slots[i];
            slot.slotOverlay.Show();
            overlaySlots.Add(slot);
        }
    }

    protected void HideShownOverlays()
    {
        foreach (Slot slot in  overlaySlots)
            slot.slotOverlay.Hide();
        overlaySlots.Clear();
    }

    public abstract IEnumerator ActivateRoutine();
    public abstract IEnumerator DeactivateRoutine();
}
