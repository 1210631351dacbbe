namespace SyleRex.UITestTools
{
    /// <summary>
    /// What the test Facebook (FacebookAssistantTest) answers: the login result and the friends
    /// and requests it makes up. A test sets these before Interact.ReplaceWithFakeFB.
    /// </summary>
    public static class TestFB
    {
        public enum LoginResult
        {
            Success,
            Cancelled,
            Fail
        }

        public static LoginResult CurrentLoginResult = LoginResult.Success;
        public static int InAppFriendsCount;
        public static int InvitableFriendsAmount;
        public static int FriendsWithMessageCount;
        public static bool NeedLifeRequest;
        public static bool NeedLifeGiftRequest;
        public static bool IsInitialized;
    }
}
