using System;
using System.Collections.Generic;
using SharedCore;

namespace SyleRex.UITestTools
{
    /// <summary>
    /// The Facebook of the UI tests: a login answers as TestFB.CurrentLoginResult says, and a
    /// logged-in player has TestFB.InAppFriendsCount friends who play ("In App Friend 1" ...) and
    /// life messages from the first TestFB.FriendsWithMessageCount of them.
    /// </summary>
    public class FacebookAssistantTest : FacebookAssistant
    {
        private bool loggedIn;

        /// <summary>
        /// Puts a test assistant in place of the live one, on the same object and with its
        /// player; Instance finds it once the live one is destroyed at the end of the frame.
        /// </summary>
        public static void MockFacebookAssistant()
        {
            if (Instance is FacebookAssistantTest)
            {
                return;
            }
            var live = Instance;
            var test = live.gameObject.AddComponent<FacebookAssistantTest>();
            test.Me = live.Me;
            test.Initialized = true;
            TestFB.IsInitialized = true;
            Destroy(live);
        }

        public override bool IsInitializedAndLoggedIn()
        {
            return Initialized && TestFB.IsInitialized && loggedIn;
        }

        public override void LogIn(Action<bool> done)
        {
            loggedIn = TestFB.CurrentLoginResult == TestFB.LoginResult.Success;
            if (loggedIn)
            {
                Me = new FacebookFriendData { FacebookId = "test_me", FirstName = "Test", Name = "Test User" };
                Messenger.Broadcast(OnProfileLoaded);
                SyncFriends();
                GetAppRequests();
            }
            done(loggedIn);
        }

        public void Logout()
        {
            loggedIn = false;
            GetAllFriends().Clear();
            ApiManager.Instance.UserData.cachedRequests.Clear();
        }

        public override void SyncFriends()
        {
            var friends = GetAllFriends();
            friends.Clear();
            for (var i = 1; i <= TestFB.InAppFriendsCount; i++)
            {
                var id = "test_friend_" + i;
                friends[id] = new FacebookFriendData { FacebookId = id, FirstName = "In App Friend", Name = "In App Friend " + i, Profile = new UserData() };
            }
            Messenger.Broadcast(OnFriendsReady);
            Messenger.Broadcast(OnPublicVaultsReady);
        }

        /// <summary>
        /// A life gift, and when asked a life request, from each friend with a message.
        /// </summary>
        public override void GetAppRequests()
        {
            List<Request> requests = ApiManager.Instance.UserData.cachedRequests;
            requests.Clear();
            for (var i = 1; i <= Math.Min(TestFB.FriendsWithMessageCount, TestFB.InAppFriendsCount); i++)
            {
                var name = "In App Friend " + i;
                if (TestFB.NeedLifeGiftRequest)
                {
                    requests.Add(new Request("test_friend_" + i, "test_gift_" + i, "life_gift", name, name + " sent you a life!"));
                }
                if (TestFB.NeedLifeRequest)
                {
                    requests.Add(new Request("test_friend_" + i, "test_request_" + i, "life_request", name, name + " asks for a life!"));
                }
            }
        }
    }
}
