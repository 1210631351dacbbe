/*
 * Exposes this RectTransform's size, anchored position and parent size through static fields, so
 * other code can read the field layout without a reference. Enabling the component registers it as
 * main and refreshes those values.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
public class FieldArea : MonoBehaviour
{
    public static Vector2 position = Vector2.zero;
    public static Vector2 size = Vector2.zero;
    public static Vector2 screen_size = Vector2.zero;
    static FieldArea _main;

    RectTransform rect;


    public static FieldArea main
    {
        get
        {
            // Searches the scene only while no instance has been registered.
            if (!_main) _main = GameObject.FindObjectOfType<FieldArea>();
            return _main;
        }
        set { _main = value; }
    }


    void Awake()
    {
        rect = transform as RectTransform;
        Image img = GetComponent<Image>();
        // The Image is hidden, so it marks the area without drawing it.
        if (img)
            img.enabled = false;
    }

    void OnEnable()
    {
        main = this;
        UpdateParameters();
    }

    public void UpdateParameters()
    {
        size = rect.rect.size;
        position = rect.anchoredPosition;
        // The parent must be a RectTransform; otherwise the cast yields null and this line throws.
        screen_size = (rect.parent as RectTransform).rect.size;
    }
}
