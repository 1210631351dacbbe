/// <summary>
/// Kinds of field target, with None at 0 and so the default value.
/// </summary>
public enum FieldTarget
{
    None,
    Jelly,
    Block,
    Color,
    SugarDrop,
    Jam,
    Duel,
    Collect
}
