/*
 * Each frame copies chosen settings from a source camera onto this camera: orthographic size,
 * position and viewport rect. Start fills in missing references, using this object's Camera and
 * finding the source by GameObject name.
 */
using UnityEngine;

/// <summary>
///  Copy Camera settings and keep them up to date.
/// </summary>
public class CopyCam : MonoBehaviour
{
    public Camera copyCam;

    public Camera MyCamera;

    public bool CopyPosition;

    public bool CopyViewPortRect;

    public string camObjectNameToCopy = "GameCamera";
    public bool CopyOrthSize = true;

    // Use this for initialization
    void Start()
    {
        if (MyCamera == null)
        {
            MyCamera = GetComponent<Camera>();
        }

        // The name lookup runs once, in Start. If the object is absent then, nothing is copied
        // unless copyCam is assigned later.
        if (copyCam == null && !string.IsNullOrEmpty(camObjectNameToCopy))
        {
            GameObject go = GameObject.Find(camObjectNameToCopy);
            if (go != null)
            {
                copyCam = go.GetComponent<Camera>();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (copyCam != null && MyCamera != null)
        {
            if (CopyOrthSize)
            {
                MyCamera.orthographicSize = copyCam.orthographicSize;
            }

            if (CopyPosition)
            {
                // Only position is copied, not rotation.
                MyCamera.transform.position = copyCam.transform.position;
            }

            if (CopyViewPortRect)
            {
                MyCamera.rect = copyCam.rect;
            }
        }
    }
}
