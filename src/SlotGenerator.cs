/*
 * A component on a generator slot that fills the slot with a new item whenever ManualUpdate is
 * called and the slot is empty and not blocked. Items are chosen in priority order: first a bubble
 * chip under the level's bubble limits, then a random barrel, then a random buried crystal, and
 * otherwise a simple chip. Each item spawns slightly outside the slot, against gravity, and a
 * DecorateSlotRequest message is broadcast with the slot. Enabled instances register themselves in
 * the static ActiveSlotGenerators list.
 */
using System.Collections.Generic;
using UnityEngine;

using Berry.Utils;

using SharedCore;

[RequireComponent(typeof(Slot))]
public class SlotGenerator : MonoBehaviour {
	public const string DecorateSlotRequest = "SlotGenerator.DecorateSlotRequest";
	public Slot slot;
	public Chip chip;
	
	System.Random rnd;
	
	void Awake () {
		slot = GetComponent<Slot>();
		slot.generator = true;
		// Every generator built with the same custom seed produces the same roll sequence.
		if (SessionAssistant.UseSeededRandom) {
			rnd = new System.Random(SessionAssistant.CustomSeed);
		} else {
			rnd = new System.Random();
		}
	}

	void OnEnable() {
		ActiveSlotGenerators.Add(this);
	}

	void OnDisable() {
		ActiveSlotGenerators.Remove(this);
	}

	/// <summary>
	/// Returns false without spawning if the slot already has a chip, has a block that cannot hold
	/// one, or has a top block. Returns true after spawning exactly one item.
	/// </summary>
	public bool ManualUpdate() {
		if (slot.chip) return false;
		if (slot.block && !slot.block.CanItContainChip()) return false;
		if (slot.blockTop) return false;

		// The spawn point is 0.75 units toward the side opposite gravity.
		Vector3 additionalOffset = new Vector3(Utils.SideOffsetX(Utils.MirrorSide(slot.slotGravity.gravityDirection)), Utils.SideOffsetY(Utils.MirrorSide(slot.slotGravity.gravityDirection))) * 0.75f;
		var bubbleConfig = LevelProfile.Main.bubbleConfig;
		if (SessionAssistant.main.totalBubbleCount < bubbleConfig.total) {
			bool spawnBubble = false;
			// Below the board minimum, a bubble spawns regardless of turns. At or above the
			// maximum, it never does. In between, it spawns only after maxTurns swaps have passed.
			if (SessionAssistant.main.fieldBubbleCount < bubbleConfig.minimumOnBoard) { // If there is several suitable spawn and there is less than allowed amount of bubbles - spawn bubble
				spawnBubble = true;
			} else if (SessionAssistant.main.fieldBubbleCount >= bubbleConfig.maximumOnBoard) { // If there is more than max amount of field bubbles - don't spawn
				spawnBubble = false;
			} else if (SessionAssistant.main.swapEvent > SessionAssistant.main.lastBubbleSpawnTurn + bubbleConfig.maxTurns) { // If there is passed more than allowed turns from last bubble - spawn
				spawnBubble = true;
			}
			if (spawnBubble) {
				FieldAssistant.main.GetNewSimpleChipWithBubble(slot.coord, transform.position + additionalOffset);
				// Recording the turn restarts the maxTurns countdown for the next bubble.
				SessionAssistant.main.SetLastBubbleSpawnTurn();
				DecorateSlotItem(slot);
				return true;
			}
		}

		if (LevelProfile.Main.isBarrelActive) {
			// For example, with 4 colours the rating is 0.2 and the percentage is 20, and
			// rnd.Next(100) gives 0 to 99, so a barrel appears 20% of the time.
			float rating = 1f / (FieldAssistant.main.field.colorIds.Count + 1);
			int percentage = (int) (rating * 100f);
			if (rnd.Next(100) < percentage) {
				FieldAssistant.main.GetNewBarrel(slot.coord, transform.position + additionalOffset);
				DecorateSlotItem(slot);
				return true;
			}
		}

		if (LevelProfile.Main.isBuriedCrystalActive) {
			float rating = 1f / (FieldAssistant.main.field.colorIds.Count + 1);
			int percentage = (int) (rating * 100f);
			// Rolled only when the barrel roll failed or barrels are inactive.
			if (rnd.Next(100) < percentage) {
				FieldAssistant.main.GetNewBuriedCrystal(slot.coord, transform.position + additionalOffset);
				DecorateSlotItem(slot);
				return true;
			}
		}

		FieldAssistant.main.GetNewSimpleChip(slot.coord, transform.position + additionalOffset);
		DecorateSlotItem(slot);
		return true;
	}

	void DecorateSlotItem(Slot slot) {
		Messenger.Broadcast(DecorateSlotRequest, slot);
	}

	/// <summary>
	/// Static, so it is shared by all instances and holds only enabled generators.
	/// </summary>
	public static List<SlotGenerator> ActiveSlotGenerators = new List<SlotGenerator>();
}
