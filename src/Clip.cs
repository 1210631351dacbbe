/*
 * A serializable pairing of a name and an AnimationClip whose equality and hash use only the name,
 * so two Clips with equal names but different clips compare equal.
 */
using UnityEngine;

[System.Serializable]
public class Clip
{
    public string name;
    public AnimationClip clip;

    public Clip(string _name)
    {
        name = _name;
    }

    /// <summary>
    /// Both operators compare with Equals; a null operand equals only another null.
    /// </summary>
    public static bool operator ==(Clip a, Clip b)
    {
        if (ReferenceEquals(a, null))
            return ReferenceEquals(b, null);
        // A non-null left side delegates to Equals, which returns false for null or non-Clip
        // arguments.
        return a.Equals(b);
    }
    public static bool operator !=(Clip a, Clip b)
    {
        return !(a == b);
    }
    public override bool Equals(object obj)
    {
        if (obj == null || !(obj is Clip))
            return false;
        return name == ((Clip)obj).name;
    }
    public override int GetHashCode()
    {
        return name == null ? 0 : name.GetHashCode();
    }
}
