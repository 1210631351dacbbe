/*
 * Contract for UI pieces that take one data object through Set and redraw through UpdateUI.
 */
using UnityEngine;

public abstract class ModularUIComponent : MonoBehaviour {
    public abstract void Set(object input);

    public abstract void UpdateUI();
}
