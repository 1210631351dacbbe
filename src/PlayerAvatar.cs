/*
 * Shows a player's or friend's picture on a world sprite, a UI image, or both. Placeholders are
 * set first; then, once uid is known and FacebookAssistant is logged in, the profile picture is
 * loaded asynchronously and swapped in. Refresh drives this and runs on enable, on setting
 * IsPlayer and on the profile-loaded message, which a flagged player avatar listens for until
 * disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAvatar : MonoBehaviour
{
	public string uid;
	public int level;
	[SerializeField] private bool isPlayer;

	public SpriteRenderer pic;

	public Image picUI;
	public Image picUIPlaceholder;

	[Space]
	public Sprite playerPlaceholder;
	public Sprite friendPlaceholder;

	public bool IsPlayer
	{
		get
		{
			// Also true for an unflagged avatar whose uid equals the logged-in profile id.
			return isPlayer || ((FacebookAssistant.HasInstance() && FacebookAssistant.Instance.Me.FacebookId == uid));
		}
		set
		{
			isPlayer = value;
			Refresh();
		}
	}

	private void OnEnable()
	{
		Refresh();
	}

	private bool registeredAsPlayer;
	private void RegisterPlayer()
	{
		// Registers at most once per enable; OnDisable clears the flag so the next enable
		// registers again.
		if (isPlayer && !registeredAsPlayer)
		{
			registeredAsPlayer = true;

			if (FacebookAssistant.HasInstance())
			{
				uid = FacebookAssistant.Instance.Me.FacebookId;
				SharedCore.Messenger.AddListener("FB.OnFacebookProfileLoaded", OnPlayerLogin);
			}
		}
	}

	private void OnDisable()
	{
		StopAllCoroutines();

		if (registeredAsPlayer)
		{
			SharedCore.Messenger.RemoveListener("FB.OnFacebookProfileLoaded", OnPlayerLogin);
		}

		registeredAsPlayer = false;
	}

	void OnPlayerLogin()
	{
		uid = FacebookAssistant.Instance.Me.FacebookId;
		Refresh();
	}

	public void Refresh()
	{
		RegisterPlayer();

		if (picUI)
		{
			// With a placeholder object, picUI stays hidden until the picture callback in Load
			// shows it.
			if (picUIPlaceholder)
			{
				picUI.gameObject.SetActive(false);
				picUIPlaceholder.gameObject.SetActive(true);
			}
			else
			{
				picUI.gameObject.SetActive(true);
			}

			Sprite placeholder = IsPlayer ? playerPlaceholder : friendPlaceholder;

			if (picUI.sprite != placeholder)
			{
				picUI.sprite = placeholder;
				picUI.overrideSprite = null;
			}
		}

		if (pic)
		{
			pic.gameObject.SetActive(true);
			pic.sprite = IsPlayer ? playerPlaceholder : friendPlaceholder;
		}

		// Without a uid only the placeholders are shown.
		if (string.IsNullOrEmpty(uid))
		{
			return;
		}

		StopAllCoroutines();

        // StartCoroutine fails on an inactive object, so loading waits for the next enable.
        if (gameObject.activeInHierarchy)
		    StartCoroutine(Load());
	}

	IEnumerator Load()
	{
		if (!FacebookAssistant.Instance.IsInitializedAndLoggedIn() || string.IsNullOrEmpty(uid))
		{
			yield break;
		}

		if (picUI)
		{
			FacebookAssistant.Instance.SetHDProfilePicture(uid, picUI, () => {
				if(picUIPlaceholder != null && picUIPlaceholder.gameObject != null)
				    picUIPlaceholder.gameObject.SetActive(false);

				if(picUI != null && picUI.gameObject != null)
				    picUI.gameObject.SetActive(true);
			});
		}

		if (pic)
		{
			FacebookAssistant.Instance.SetProfilePicture(uid, pic, new Vector2(0, 1),
				() => {
					if (pic != null
						&& pic.gameObject != null
						&& pic.sprite != null
						&& playerPlaceholder != null)
					{
						pic.gameObject.SetActive(true);

						if(playerPlaceholder != null)
						{
							// Scales the loaded sprite to the placeholder's size, e.g. a
							// placeholder 1 unit wide and a picture 2 units wide give an x scale
							// of 0.5.
							float newWidth = (playerPlaceholder.bounds.size.x) / pic.sprite.bounds.size.x;
							float newHeight = (playerPlaceholder.bounds.size.y) / pic.sprite.bounds.size.y;
							pic.transform.localScale = new Vector3(newWidth, newHeight, 1);
						}
					}
				}
			);
		}
	}
}
