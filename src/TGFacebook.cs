#region

using Facebook.Unity;
using JetBrains.Annotations;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Utils;

#endregion

/// <summary>
/// Lives in the global namespace, unlike the other facades. Before init every getter returns a
/// default (null, unknown or 0), so callers cannot tell "not initialized" from "no data".
/// </summary>
public static class TGFacebook {
    /// <summary>
    /// This class never assigns the field. [UsedImplicitly] keeps inspections from flagging it.
    /// </summary>
    [UsedImplicitly]
    static FacebookController controller;
    
    /// <summary>
    /// Returns user name from facebook.
    /// </summary>
    public static string Name {
        get {
            if (!SdkStateChecker.CheckInitComplete("get fb name")) return null;
            
            return controller.Name;
        }
    }

    /// <summary>
    /// Returns user id from facebook.
    /// </summary>
    public static string Id {
        get {
            if (!SdkStateChecker.CheckInitComplete("get fb id")) return null;
            
            return controller.Id;
        }
    }

    /// <summary>
    /// Returns user gender from facebook.
    /// </summary>
    public static FacebookGender Gender {
        get {
            if (!SdkStateChecker.CheckInitComplete("get fb gender")) return FacebookGender.unknown;
            
            return controller.Gender;
        }
    }
    
    /// <summary>
    /// Returns user email from facebook.
    /// </summary>
    public static string Email {
        get {
            if (!SdkStateChecker.CheckInitComplete("get fb email")) return null;
            return controller.Email;
        }
    }
    
    /// <summary>
    /// Returns user friends count from facebook.
    /// </summary>
    public static int FriendsCount {
        get {
            // 0 before init looks the same as a user with no friends.
            if (!SdkStateChecker.CheckInitComplete("get friends count")) return 0;
            return controller.FriendsCount;
        }
    }
}
