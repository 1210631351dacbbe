/*
 * Maps one store identifier string to another, according to a caller-supplied policy.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public delegate string StoreIdentifierPolicyDelegate(string storeId);
}
