/*
 * Routes typed trait reads and writes, keyed by string paths, to a TraitsController. Every helper
 * runs CheckInit first: on failure a setter does nothing and a getter returns null, so callers
 * cannot tell a failed check from a null the controller returns. Every setter passes
 * UpdateTraitType.OverrideIfExists. The private helpers serve the nested property classes declared
 * in the other part of this partial class.
 */
using System;
using JetBrains.Annotations;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Utils;

namespace SyleRex.TG
{
    public static partial class TGTraits
    {
        /// <summary>
        /// UsedImplicitly tells JetBrains analyzers not to flag these members as unused.
        /// </summary>
        [UsedImplicitly]
        private static TraitsController controller;

        [UsedImplicitly]
        private static void SetInt(string path, long? value)
        {
            if (!CheckInit("set trait"))
                return;
            // OverrideIfExists is fixed for all five setters, so these paths offer no other update
            // mode.
            controller.SetIntTrait(path, value, UpdateTraitType.OverrideIfExists);
        }

        [UsedImplicitly]
        private static void SetDouble(string path, double? value)
        {
            if (!CheckInit("set trait"))
                return;
            controller.SetDoubleTrait(path, value, UpdateTraitType.OverrideIfExists);
        }

        [UsedImplicitly]
        private static void SetBool(string path, bool? value)
        {
            if (!CheckInit("set trait"))
                return;
            controller.SetBoolTrait(path, value, UpdateTraitType.OverrideIfExists);
        }

        [UsedImplicitly]
        private static void SetDateTime(string path, DateTime? value)
        {
            if (!CheckInit("set trait"))
                return;
            controller.SetDateTimeTrait(path, value, UpdateTraitType.OverrideIfExists);
        }

        [UsedImplicitly]
        private static void SetString(string path, string value)
        {
            if (!CheckInit("set trait"))
                return;
            controller.SetStringTrait(path, value, UpdateTraitType.OverrideIfExists);
        }

        [UsedImplicitly]
        private static long? GetInt(string path)
        {
            if (!CheckInit("get trait"))
                return null;
            return controller.GetIntTrait(path);
        }

        [UsedImplicitly]
        private static double? GetDouble(string path)
        {
            if (!CheckInit("get trait"))
                return null;
            return controller.GetDoubleTrait(path);
        }

        [UsedImplicitly]
        private static string GetString(string path)
        {
            if (!CheckInit("get trait"))
                return null;
            return controller.GetStringTrait(path);
        }

        [UsedImplicitly]
        private static bool? GetBool(string path)
        {
            if (!CheckInit("get trait"))
                return null;
            return controller.GetBoolTrait(path);
        }

        [UsedImplicitly]
        private static DateTime? GetDateTime(string path)
        {
            if (!CheckInit("get trait"))
                return null;
            return controller.GetDateTimeTrait(path);
        }

        /// <summary>
        /// Delegates to controller.Flush and is skipped entirely before initialization.
        /// </summary>
        public static void Flush()
        {
            if(!CheckInit("flush traits"))
                return;
            controller.Flush();
        }

        /// <summary>
        /// Passes null as the second argument, so no failure callback is given to the checker.
        /// </summary>
        private static bool CheckInit(string errorValue)
        {
            return SdkStateChecker.CheckInitComplete(errorValue, null);
        }
    }
}
