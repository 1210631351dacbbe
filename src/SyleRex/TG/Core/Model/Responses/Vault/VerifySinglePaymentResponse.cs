/*
 * Declares an empty response type with no fields or members.
 */
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Core.Model.Responses.Vault
{
    public class VerifySinglePaymentResponse
    {
    }
}
