/*
 * Magic wand pre-game boost. It shows the board overlay, spawns the wand effect, and after 0.46
 * seconds starts an enchant routine, staggered by column, for each slot that its chip and block
 * allow. Each routine fades a slot overlay in over 0.4 seconds, enchants the slot, and fades the
 * overlay out over 0.8 seconds. The boost then hides the board overlay and destroys itself after
 * fixed waits.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PGBMagicWand : MonoBehaviour, IPreGameBoostLogic
{
    public GameObject prefabEffect;
    public GameObject prefabSlotOverlay;

    public IEnumerator BoosterRountine()
    {
        var slotsLeftToRight = Slot.all.OrderBy(s => s.coord.x).ToList();

        yield return StartCoroutine(FieldUI.main.ShowBoostOverlay(0.5f));
        
        AudioAssistant.Shot("MagicWandEffect");

        GameObject effect = Instantiate(prefabEffect);

        effect.transform.position = new Vector3(7, 7, 0) * ProjectParameters.main.slot_offset / 2f;

        yield return new WaitForSeconds(0.46f);
        //* Iterates through all the slots from left to right
        foreach (var s in slotsLeftToRight)
        {
            // && binds tighter than ||, so a slot is skipped when it has a chip or a block that
            // refuses the boost. Empty slots are kept.
            if (s.chip && !s.chip.logic.CanBeTargetOfBoost(Boost.Type.PGBMagicWand) || s.block && !s.block.CanBeTargetOfBoost(Boost.Type.PGBMagicWand))
            {
                continue;
            }

            // Column 7 starts at once, and column 0 starts after 7 × 0.22 = 1.54 seconds.
            float delay = (7 - s.coord.x) * 0.22f;
            StartCoroutine(EnchantRoutine(s, delay));
        }

        yield return new WaitForSeconds(2);

        yield return StartCoroutine(FieldUI.main.HideBoostOverlay(0.5f));

        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    private IEnumerator EnchantRoutine(Slot s, float delay)
    {
        yield return new WaitForSeconds(delay);

        GameObject slotOverlay = Instantiate(prefabSlotOverlay);
        SpriteRenderer slotOverlaySprite = slotOverlay.GetComponent<SpriteRenderer>();

        slotOverlay.transform.position = s.transform.position;

        Color invisibleColor = new Color(1, 1, 1, 0);
        Color visibleColor = Color.white;
        slotOverlaySprite.color = invisibleColor;

        float fadeInDuration = 0.4f;
        float t = 0;

        //Fade in slot overlay
        while (t < fadeInDuration)
        {
            t += Time.deltaTime;

            slotOverlaySprite.color = Color.Lerp(invisibleColor, visibleColor, t / fadeInDuration);
            yield return null;
        }

        // The enchant happens at full overlay opacity, between the two fades.
        Enchanter.Enchant(s.coord, false);

        float fadeOutDuration = 0.8f;
        t = 0;

        //Fade out slot overlay
        while (t < fadeOutDuration)
        {
            t += Time.deltaTime;

            slotOverlaySprite.color = Color.Lerp(visibleColor, invisibleColor, t / fadeOutDuration);
            yield return null;
        }

        Destroy(slotOverlay);
    }
}
