/*
 * When an inventory update raises its event: never, only on change, or always.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
    public enum InventoryUpdateEventMode
    {
        NonRaise,
        RaiseIfChanged,
        RaiseAnyway
    }
}
