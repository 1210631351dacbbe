using SyleRex.TG.General.Context;

namespace SyleRex.TG
{
    /// <summary>
    /// Holds the context controller, which the ContextController puts here when it is made.
    /// </summary>
    public static class TGContext
    {
        private static ContextController controller;
    }
}
