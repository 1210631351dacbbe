using UnityEngine;

[ExecuteInEditMode]
public class MaintainGlobalOrientation : MonoBehaviour
{
    public Quaternion LookTo;

    // Use this for initialization
    void Start()
    {
        this.LookTo = this.gameObject.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplies the world rotation captured in Start every frame, in edit mode too, which
        // cancels any parent rotation.
        this.gameObject.transform.rotation = this.LookTo;
    }
}
