using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pre-game boost tile on the start level dialog. Tapping it puts the boost into the bag, or takes
/// it out again; the bag's boosts are spent and run when the level starts.
/// </summary>
public class PreGameBoostButton : MonoBehaviour
{
    public static List<string> bag = new List<string>();

    public Boost.Type boostType;
    public GameObject checkmark;

    void Awake()
    {
        var button = GetComponent<Button>();
        if (button)
        {
            button.onClick.AddListener(Toggle);
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    public void Toggle()
    {
        var id = Boost.GetID(boostType);
        if (bag.Contains(id))
        {
            bag.Remove(id);
        }
        else if (Boost.GetQuantity(boostType) > 0)
        {
            bag.Add(id);
        }
        Refresh();
    }

    void Refresh()
    {
        if (checkmark)
        {
            checkmark.SetActive(bag.Contains(Boost.GetID(boostType)));
        }
    }
}
