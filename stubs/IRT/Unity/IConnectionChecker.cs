// Stands in for the IRT runtime: where the request processor reports whether the network answered.
namespace IRT.Unity
{
    public interface IConnectionChecker
    {
        void SetOnline(bool online);
    }
}
