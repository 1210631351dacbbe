/*
 * Lets events recycle this GameObject through its Recycle extension method.
 */
using UnityEngine;

public class RecycleSelf: MonoBehaviour
{
    
    public void RecycleThisGameobject()
    {
        this.gameObject.Recycle();
    }
}
