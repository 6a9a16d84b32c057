/*
 * Shows one popup image and binds its button to a single click action, replacing earlier listeners
 * so repeated Setup calls never stack actions.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPanel : MonoBehaviour {
	[SerializeField] private Button PopupButton;

	[SerializeField] private Image PopupImage;

	public void Setup(
		Sprite LoadSprite,
		UnityEngine.Events.UnityAction ClickAction
	) {
		PopupImage.sprite = LoadSprite;

		PopupButton.onClick.RemoveAllListeners();
		PopupButton.onClick.AddListener(ClickAction);
	}
}
