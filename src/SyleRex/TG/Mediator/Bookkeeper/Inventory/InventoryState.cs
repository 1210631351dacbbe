/*
 * Persisted controller state holding the server inventory snapshot, empty until first set.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
    public class InventoryState : Controller.BaseControllerState
    {
        public Net.Sylerex.Services.Bookkeeper.UserInventory ServerInventory = new Net.Sylerex.Services.Bookkeeper.UserInventory();
    }
}
