using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using SharedCore;
using SyleRex.TG;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The player's Facebook side: whether the Facebook SDK holds a session, the signed-in player
/// (Me), the friends (all of them, and those who play with their profiles from TG), the app
/// requests received (lives sent and asked for) and profile pictures. Without a session there are
/// no friends and no requests, and Me has no id.
/// </summary>
public class FacebookAssistant : MonoService<FacebookAssistant>
{
    public const string OnProfileLoaded = "FB.OnFacebookProfileLoaded";
    public const string OnFriendsReady = "FB.OnFacebookFriendsReady";
    public const string OnPublicVaultsReady = "FB.OnPublicVaultsReady";

    /// <summary>
    /// A Facebook user: the player or a friend. Profile is the friend's game profile (null for a
    /// friend who does not play).
    /// </summary>
    [Serializable]
    public class FacebookFriendData
    {
        public string FacebookId;
        public string FirstName;
        public string Name;
        public string ProfilePhoto;
        [NonSerialized]
        public UserData Profile;
    }

    /// <summary>
    /// An app request received: Data is its kind ("life_gift", "life_request").
    /// </summary>
    [Serializable]
    public class Request
    {
        public string SenderFacebookId;
        public string RequestId;
        public string Data;
        public string Name;
        public string Message;

        public Request(string senderFacebookId, string requestId, string data, string name, string message)
        {
            SenderFacebookId = senderFacebookId;
            RequestId = requestId;
            Data = data;
            Name = name;
            Message = message;
        }
    }

    public FacebookFriendData Me = new FacebookFriendData();

    public bool Initialized { get; set; }
    public bool GettingAppRequests { get; private set; }
    public bool IsAppFriendsReady { get; private set; }
    public bool IsFriendsVaultDataReady { get; private set; }

    /// <summary>
    /// Friend syncs running.
    /// </summary>
    public int ActiveSyncCount { get; private set; }

    private readonly Dictionary<string, FacebookFriendData> _friends = new Dictionary<string, FacebookFriendData>();

    /// <summary>
    /// Takes the SDK's state; with a session the player's profile and friends are loaded.
    /// </summary>
    public void DoInit(Action onDone)
    {
        Initialized = true;
        if (IsInitializedAndLoggedIn())
        {
            LoadProfile();
            SyncFriends();
        }
        if (onDone != null)
        {
            onDone();
        }
    }

    public virtual bool IsInitializedAndLoggedIn()
    {
        return Initialized && FB.IsInitialized && FB.IsLoggedIn;
    }

    /// <summary>
    /// Asks the Facebook SDK to log the player in (the profile, e-mail and friends the game reads),
    /// links the session to the player's TG account, then loads the profile and friends; done
    /// tells whether the player is signed in. A refused or failed log-in fails.
    /// </summary>
    public virtual void LogIn(Action<bool> done)
    {
        FB.LogInWithReadPermissions(new[] { "public_profile", "email", "user_friends" }, result =>
        {
            if (!string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn || result.AccessToken == null)
            {
                Log.Warning("Facebook log-in failed: " + result.Error);
                done(false);
                return;
            }
            TGLinker.LinkFB(TGFacebook.Id, result.AccessToken.TokenString, () =>
            {
                DoInit(null);
                done(true);
            }, exception =>
            {
                Log.Warning("Facebook account link failed: " + exception.Message);
                done(false);
            });
        });
    }

    public static bool HasAnyFriends()
    {
        return HasInstance() && Instance._friends.Count > 0;
    }

    public Dictionary<string, FacebookFriendData> GetAllFriends()
    {
        return _friends;
    }

    public Dictionary<string, FacebookFriendData> GetInGameFriends()
    {
        return _friends.Where(friend => friend.Value.Profile != null).ToDictionary(friend => friend.Key, friend => friend.Value);
    }

    public List<FacebookFriendData> GetInGameFriendsList()
    {
        return GetInGameFriends().Values.ToList();
    }

    public static void AddListenersToCommonEvents(Action handler)
    {
        Messenger.AddListener(OnProfileLoaded, handler);
        Messenger.AddListener(OnFriendsReady, handler);
        Messenger.AddListener(OnPublicVaultsReady, handler);
    }

    public static void RemoveListenersToCommonEvents(Action handler)
    {
        Messenger.RemoveListener(OnProfileLoaded, handler);
        Messenger.RemoveListener(OnFriendsReady, handler);
        Messenger.RemoveListener(OnPublicVaultsReady, handler);
    }

    private void LoadProfile()
    {
        FB.API("/me?fields=id,first_name,name,picture", HttpMethod.GET, result =>
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                Me = ReadUser(JObject.Parse(result.RawResult));
                Messenger.Broadcast(OnProfileLoaded);
            }
        });
    }

    /// <summary>
    /// Reloads the friends from Facebook, then the game profiles of those who play from TG.
    /// </summary>
    public virtual void SyncFriends()
    {
        if (!IsInitializedAndLoggedIn())
        {
            return;
        }
        ActiveSyncCount++;
        FB.API("/me/friends?fields=id,first_name,name,picture", HttpMethod.GET, result =>
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                ActiveSyncCount--;
                return;
            }
            _friends.Clear();
            foreach (JObject user in (JArray)JObject.Parse(result.RawResult)["data"])
            {
                FacebookFriendData friend = ReadUser(user);
                _friends[friend.FacebookId] = friend;
            }
            IsAppFriendsReady = true;
            Messenger.Broadcast(OnFriendsReady);
            TGSociety.GetUsersData(_friends.Keys.ToList(), SecondaryIdType.IDP_FACEBOOK, vaults =>
            {
                foreach (TGVaultData vault in vaults)
                {
                    FacebookFriendData friend;
                    if (_friends.TryGetValue(vault.SecondaryId.Id, out friend))
                    {
                        friend.Profile = vault.Profile as UserData;
                    }
                }
                IsFriendsVaultDataReady = true;
                ActiveSyncCount--;
                Messenger.Broadcast(OnPublicVaultsReady);
            }, exception =>
            {
                Log.Warning("Friends' profiles failed to load: " + exception.Message);
                ActiveSyncCount--;
            });
        });
    }

    /// <summary>
    /// Reloads the app requests received into the player's cached requests.
    /// </summary>
    public virtual void GetAppRequests()
    {
        if (!IsInitializedAndLoggedIn() || GettingAppRequests)
        {
            return;
        }
        GettingAppRequests = true;
        FB.API("/me/apprequests?fields=id,data,message,from", HttpMethod.GET, result =>
        {
            GettingAppRequests = false;
            if (!string.IsNullOrEmpty(result.Error))
            {
                return;
            }
            List<Request> requests = MonoSingleton<ApiManager>.Instance.UserData.cachedRequests;
            requests.Clear();
            foreach (JObject request in (JArray)JObject.Parse(result.RawResult)["data"])
            {
                requests.Add(new Request((string)request["from"]?["id"], (string)request["id"], (string)request["data"],
                    (string)request["from"]?["name"], (string)request["message"]));
            }
        });
    }

    /// <summary>
    /// Asks Facebook whether the session's access token is still valid.
    /// </summary>
    public void DebugAccessTokenAsync(Action onValid, Action onInvalid)
    {
        AccessToken token = AccessToken.CurrentAccessToken;
        if (token == null)
        {
            onInvalid();
            return;
        }
        FB.API("/debug_token?input_token=" + token.TokenString, HttpMethod.GET, result =>
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                onValid();
            }
            else
            {
                onInvalid();
            }
        });
    }

    public void SetProfilePicture(string facebookId, SpriteRenderer target, Vector2 pivot, Action onDone)
    {
        StartCoroutine(LoadPicture(facebookId, "normal", pivot, sprite =>
        {
            if (target != null)
            {
                target.sprite = sprite;
            }
        }, onDone));
    }

    public void SetHDProfilePicture(string facebookId, Image target, Action onDone)
    {
        StartCoroutine(LoadPicture(facebookId, "large", new Vector2(0.5f, 0.5f), sprite =>
        {
            if (target != null)
            {
                target.sprite = sprite;
            }
        }, onDone));
    }

    private IEnumerator LoadPicture(string facebookId, string size, Vector2 pivot, Action<Sprite> setSprite, Action onDone)
    {
        UnityWebRequest request = new UnityWebRequest("https://graph.facebook.com/" + facebookId + "/picture?type=" + size) { downloadHandler = new DownloadHandlerBuffer() };
        yield return request.Send();
        Texture2D texture = new Texture2D(2, 2);
        if (request.isError || !texture.LoadImage(request.downloadHandler.data))
        {
            yield break;
        }
        setSprite(Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), pivot));
        if (onDone != null)
        {
            onDone();
        }
    }

    private static FacebookFriendData ReadUser(JObject user)
    {
        return new FacebookFriendData
        {
            FacebookId = (string)user["id"],
            FirstName = (string)user["first_name"],
            Name = (string)user["name"],
            ProfilePhoto = (string)user["picture"]?["data"]?["url"]
        };
    }
}
