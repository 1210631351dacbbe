/*
 * Shows the off sprite while music is muted and the on sprite otherwise, whenever UpdateIcon is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MuteIcon : MonoBehaviour {
    private Image image;
    public Sprite on;
    public Sprite off;

    public void UpdateIcon()
	{
        if (!image)
            image = GetComponent<Image>();

        image.sprite = AudioAssistant.main.mute_music ? off : on;
	}
}
