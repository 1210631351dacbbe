/*
 * Chooses the IPlatform implementation once, in the static constructor that runs on first access
 * to Platform: IPhonePlayer gets IosPlatform, Android gets AndroidPlatform, and every other
 * runtime, editor included, gets EditorPlatform.
 */
namespace SyleRex.TG.Mediator.Native
{
    using UnityEngine;

    public static class NativeController
    {
        public static readonly IPlatform Platform;

        static NativeController()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    Platform = new IosPlatform();
                    break;
                case RuntimePlatform.Android:
                    Platform = new AndroidPlatform();
                    break;
                default:
                    Platform = new EditorPlatform();
                    break;
            }
        }
    }
}
