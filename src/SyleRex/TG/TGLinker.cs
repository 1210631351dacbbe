#region

using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

#endregion

namespace SyleRex.TG {
    /// <summary>
    /// Links secondary identities to the current player and reads them back. Linking requires a
    /// completed login, while the reads below only require init.
    /// </summary>
    public static class TGLinker {
        /// <summary>
        /// This class never assigns the field. [UsedImplicitly] keeps inspections from flagging it.
        /// </summary>
        [UsedImplicitly]
        private static BackendController controller;

        /// <summary>
        ///     Link the user's id from Facebook with the current user's id.
        /// </summary>
        /// <param name="userId">Facebook user id.</param>
        /// <param name="token">Facebook authentication token.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkFB(string userId, string token, Action onSuccess, Action<Exception> onFail) {
            // Only Facebook sends a key and token pair. "facebook_token" is the key name paired
            // with the token value.
            LinkSecondaryIdentity(SecondaryIdType.IDP_FACEBOOK, userId, "facebook_token", token, onSuccess, onFail);
        }
        
        /// <summary>
        ///     Link the user's email with the current user's id.
        /// </summary>
        /// <param name="email">Player email as secondary id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkEmail(string email, Action onSuccess, Action<Exception> onFail) {
            // Every type except Facebook passes empty strings for key and token.
            LinkSecondaryIdentity(SecondaryIdType.IDP_EMAIL, email, String.Empty, String.Empty, onSuccess, onFail);
        }
        
        /// <summary>
        ///     Link the user's id from AppleGameCenter with the current user's id.
        /// </summary>
        /// <param name="id">AppleGameCenter user id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkAppleGameCenter(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.IDP_APPLEGAMECENTER, id, string.Empty, string.Empty, onSuccess, onFail);
        }
        
        /// <summary>
        ///     Link the user's id from GooglePlay with the current user's id.
        /// </summary>
        /// <param name="id">GooglePlay user id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkGooglePlay(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.IDP_GOOGLE_PLAY, id, string.Empty, string.Empty, onSuccess, onFail);
        }
        
        /// <summary>
        ///     Link the user's android platform id with the current user's id.
        /// </summary>
        /// <param name="id">Android user id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkAndroid(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.PLATFORM_ANDROID, id, string.Empty, string.Empty, onSuccess, onFail);
        }
        
        /// <summary>
        ///     Link the user's iOS platform id with the current user's id.
        /// </summary>
        /// <param name="id">iOS user id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkIOs(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.PLATFORM_IOS, id, string.Empty, string.Empty, onSuccess, onFail);
        }
        
        /// <summary>
        ///     Link the user's linux platform id with the current user's id.
        /// </summary>
        /// <param name="id">Linux user id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkLinux(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.PLATFORM_LINUX, id, string.Empty, string.Empty, onSuccess, onFail);
        }
        
        /// <summary>
        ///     Link the user's mac platform id with the current user's id.
        /// </summary>
        /// <param name="id">Mac user id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkMac(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.PLATFORM_MAC, id, string.Empty, string.Empty, onSuccess, onFail);
        }

        /// <summary>
        ///     Link the user's WebGL platform id with the current user's id.
        /// </summary>
        /// <param name="id">WebGL user id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkWebGL(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.PLATFORM_WEBGL, id, string.Empty, string.Empty, onSuccess, onFail);
        }
        
        /// <summary>
        ///     Link the user's windows platform id with the current user's id.
        /// </summary>
        /// <param name="id">Windows user id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkWindows(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.PLATFORM_WINDOWS, id, string.Empty, string.Empty, onSuccess, onFail);
        }

        /// <summary>
        ///     Link the user's test id with the current user's id.
        /// </summary>
        /// <param name="id">Test id.</param>
        /// <param name="onSuccess">Callback to be executed on user id linking success.</param>
        /// <param name="onFail">Callback to be executed on user id linking failure.</param>
        public static void LinkTest(string id, Action onSuccess, Action<Exception> onFail) {
            LinkSecondaryIdentity(SecondaryIdType.TEST, id, string.Empty, string.Empty, onSuccess, onFail);
        }

        /// <summary>
        /// Common path for all Link* methods. The gate is login, not just init.
        /// </summary>
        private static void LinkSecondaryIdentity(SecondaryIdType type, string secondaryId, string key, string token, Action onSuccess, Action<Exception> onFail) {
            // onFail is handed to the checker as given. Only the callbacks passed on to the
            // controller are wrapped.
            if (!SdkStateChecker.CheckLogInComplete("link secondary identity", onFail)) return;
            
            // onSuccess and onFail are wrapped here, so each Link* method passes its callbacks as
            // given.
            controller.LinkSecondaryIdentity(type, secondaryId, key, token, onSuccess.Wrap(), onFail.Wrap());
        }
        
        /// <summary>
        ///     Check if there's a pair (type, id) in the SDK.
        /// </summary>
        /// <param name="type">Identity type.</param>
        /// <param name="id">Identity id.</param>
        public static bool IdentityExists(SecondaryIdType type, string id) {
            // Short-circuits: returns false before init without touching the controller, so "not
            // initialized" and "not linked" give the same answer.
            return SdkStateChecker.CheckInitComplete("check identity existence") && controller.IdentityExists(type, id);
        }

        /// <summary>
        /// Returns null before init, not an empty list, so callers must null-check. The primary id
        /// is read through the same secondary-id lookup.
        /// </summary>
        public static List<string> GetPrimaryIdentifiers() {
            return SdkStateChecker.CheckInitComplete("get primary identifiers") ? controller.GetSecondaryIdentifiers(SecondaryIdType.PRIMARY) : null;
        }

        public static List<string> GetFacebookIdentifiers() {
            return SdkStateChecker.CheckInitComplete("get facebook identifiers") ? controller.GetSecondaryIdentifiers(SecondaryIdType.IDP_FACEBOOK) : null;
        }
        
        public static List<string> GetEmailIdentifiers() {
            return SdkStateChecker.CheckInitComplete("get email identifiers") ? controller.GetSecondaryIdentifiers(SecondaryIdType.IDP_EMAIL) : null;
        }
        
        public static List<string> GetAppleGameCenterIdentifiers() {
            return SdkStateChecker.CheckInitComplete("get apple game center identifiers") ? controller.GetSecondaryIdentifiers(SecondaryIdType.IDP_APPLEGAMECENTER) : null;
        }
        
        public static List<string> GetGooglePlayIdentifiers() {
            return SdkStateChecker.CheckInitComplete("get google play identifiers") ? controller.GetSecondaryIdentifiers(SecondaryIdType.IDP_GOOGLE_PLAY) : null;
        }
        
        /// <summary>
        /// Only some types have a getter here. Linux, Mac, WebGL, Windows and test ids can still be
        /// checked with IdentityExists.
        /// </summary>
        public static List<string> GetIosIdentifiers() {
            return SdkStateChecker.CheckInitComplete("get ios identifiers") ? controller.GetSecondaryIdentifiers(SecondaryIdType.PLATFORM_IOS) : null;
        }
        
        public static List<string> GetAndroidIdentifiers() {
            return SdkStateChecker.CheckInitComplete("get android identifiers") ? controller.GetSecondaryIdentifiers(SecondaryIdType.PLATFORM_ANDROID) : null;
        }
    }

    /// <summary>
    /// Abstract base, so a single catch clause covers every link failure type.
    /// </summary>
    public abstract class LinkException : Exception {
        protected LinkException() { }
    }

    /// <summary>
    ///     An Exception that occured during Attaching secondary user id operation.
    /// </summary>
    public class IdentytyAlreadyLinkedException : LinkException {
        public IdentytyAlreadyLinkedException() { }
    }
}
