/*
 * Keeps the player's Facebook profile in step with the SDK's login state. Each frame OnUpdate
 * checks the Facebook SDK, and once it is initialized and logged in it sends a single Graph API
 * request for the profile. OnProfile stores the reply in the properties and writes the id and
 * friend count as traits. The requested flag is cleared whenever Facebook is not initialized or
 * not logged in, so every new login brings one fresh request.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using SyleRex.TG.Core;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator.Utils
{
    /// <summary>
    /// The player's Facebook profile, read from the Graph API once Facebook is signed in, and kept
    /// as "$Profile" traits.
    /// </summary>
    public class FacebookController
    {
        /// <summary>
        /// limit(0) asks for no friend entries; OnProfile reads only the friends summary's
        /// total_count.
        /// </summary>
        private const string PROFILE_QUERY = "/me?fields=id,name,gender,email,friends.limit(0)";

        private readonly string appId;
        private readonly bool useAppIdFromFbSettings;
        private readonly TraitsController traits;
        /// <summary>
        /// Set when the request is sent and kept until Facebook is not initialized or is logged
        /// out, so each login sends one request rather than one per frame.
        /// </summary>
        private bool requested;

        public FacebookController(string appId, bool useAppIdFromFbSettings, TraitsController traits)
        {
            new ClassDependency(typeof(TGFacebook)).Inject(this);
            this.appId = appId;
            this.useAppIdFromFbSettings = useAppIdFromFbSettings;
            this.traits = traits;
            // From here on OnUpdate runs every frame, and the profile request is driven only from
            // it.
            MonoBehaviourCallbacks.ApplicationUpdate += OnUpdate;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Email { get; private set; }

        public FacebookGender Gender { get; private set; }

        public int FriendsCount { get; private set; }

        /// <summary>
        /// The app the profile is asked for: Facebook's own setting, or the SDK's.
        /// </summary>
        public string AppId => useAppIdFromFbSettings ? null : appId;

        private void OnUpdate(float deltaTime)
        {
            if (!FB.IsInitialized || !FB.IsLoggedIn)
            {
                requested = false;
                return;
            }
            if (requested) return;
            requested = true;
            FB.API(PROFILE_QUERY, HttpMethod.GET, OnProfile);
        }

        private void OnProfile(IGraphResult result)
        {
            // On an error every property keeps its earlier value and no trait is written; the
            // request is not sent again until the next login.
            if (!string.IsNullOrEmpty(result.Error))
            {
                FlowDebug.LogWarning("FacebookController:: Profile request failed: " + result.Error);
                return;
            }
            var data = result.ResultDictionary;
            Id = Read(data, "id");
            Name = Read(data, "name");
            Email = Read(data, "email");
            // The parse ignores case, so "male" matches a member named Male. A missing or unknown
            // gender makes TryParse fail and leaves default(FacebookGender).
            Enum.TryParse(Read(data, "gender"), true, out FacebookGender gender);
            Gender = gender;
            // The count sits at friends.summary.total_count; if any step is absent or has another
            // shape, FriendsCount keeps its previous value.
            if (data.TryGetValue("friends", out var friends) && friends is IDictionary<string, object> friendsData &&
                friendsData.TryGetValue("summary", out var summary) && summary is IDictionary<string, object> summaryData &&
                summaryData.TryGetValue("total_count", out var total))
            {
                FriendsCount = Convert.ToInt32(total);
            }
            traits.SetStringTrait("$Profile.FacebookId", Id, UpdateTraitType.CreateOrOverride);
            traits.SetIntTrait("$Profile.TotalFriends", FriendsCount, UpdateTraitType.CreateOrOverride);
        }

        /// <summary>
        /// Null both for an absent key and for a key whose value is null.
        /// </summary>
        private static string Read(IDictionary<string, object> data, string key) =>
            data.TryGetValue(key, out var value) ? value?.ToString() : null;
    }
}
