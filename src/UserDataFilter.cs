/// <summary>
/// Gives subclasses the shared user data. If ApiManager is not initialized yet, the filter
/// subscribes once to OnInitialized and unsubscribes itself when it fires.
/// </summary>
public abstract class UserDataFilter
{
    protected UserData _userData;

    public UserDataFilter()
    {
        if (ApiManager.IsInit)
        {
            _userData = MonoSingleton<ApiManager>.Instance.UserData;
        }
        else
        {
            ApiManager.OnInitialized += SetUserData;
        }
    }

    public bool IsInitialized => !(_userData == null);

    private void SetUserData()
    {
        ApiManager.OnInitialized -= SetUserData;
        _userData = MonoSingleton<ApiManager>.Instance.UserData;
    }
}
