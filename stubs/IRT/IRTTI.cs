// Stands in for the IRT runtime: the type names every generated model reports.
namespace IRT
{
    public interface IRTTI
    {
        string GetPackageName();
        string GetClassName();
        string GetFullClassName();
    }
}
