/*
 * Lets a button carry a settable dialog name and a settable interaction type.
 */
using UnityEngine;

public interface IButtonInteractable
{
    string DialogName { get; set; }
    UIAssistant.ButtonInteractionsType InteractionType { get; set; }
}
