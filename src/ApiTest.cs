/*
 * Unity component with an editable base URL; its Start does nothing.
 */
using UnityEngine;

public class ApiTest : MonoBehaviour
{
    public string BaseURL;

    void Start()
    {

    }
}
