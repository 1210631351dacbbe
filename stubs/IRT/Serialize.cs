// Stands in for the IRT runtime: the serialization helper classes that the generated files import with `using static`.
namespace IRT.Serialize
{
    /// <summary>
    /// Imported by the generated files, none of which calls a member of it.
    /// </summary>
    public static class Primitive
    {
    }

    /// <summary>
    /// Imported by the generated files, none of which calls a member of it.
    /// </summary>
    public static class List
    {
    }
}
