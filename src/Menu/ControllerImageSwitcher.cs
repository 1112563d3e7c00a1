/*
 * Shows the picture and help text for the input device assigned to player 0, and refreshes them
 * whenever GameInputManager raises InputChanged. A controller name of "-" or "Keyboard" picks the
 * QWERTY or AZERTY sprite by the current layout. "Wireless Controller" picks the PS4 image, and
 * any other name falls through to the Xbox image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerImageSwitcher : MonoBehaviour
{
	[SerializeField] [Header("Image")]
	private Image _targetImage;
	[SerializeField] [Header("Sprites")]
	private Sprite _xBoxControllerImage;
	[SerializeField] 
	private Sprite _ps4ControllerImage;
	[SerializeField]
	private Sprite _keyboardImageQwerty;
	[SerializeField]
	private Sprite _keyboardImageAzerty;
	[SerializeField]
	private GameObject _xboxText;
	[SerializeField]
	private GameObject _psText;
	[SerializeField]
	private GameObject _keyboardText;
	
	private void Awake()
	{
		// The handler is removed in OnDestroy. The immediate call covers the device already in use
		// before any change event.
		GameInputManager.InputChanged += OnInputChanged;
		SetControllerImage();
	}

	private void OnInputChanged()
	{
		SetControllerImage();
	}

	private void OnDestroy()
	{
		GameInputManager.InputChanged -= OnInputChanged;
	}

	private void SetControllerImage()
	{
		var selectedController = GameInputManager.GetController(0);
		if (selectedController.Equals("-") || selectedController.Equals("Keyboard"))
		{
			// Keyboard
			switch (GameSetupScript.Instance.CurrentKeyboardLayout)
			{
				case GameInputManager.KeyboardLayouts.Qwerty:
					_targetImage.sprite = _keyboardImageQwerty;
					break;
				case GameInputManager.KeyboardLayouts.Azerty:
					_targetImage.sprite = _keyboardImageAzerty;
					break;
			}
			_xboxText.SetActive(false);
			_psText.SetActive(false);
			_keyboardText.SetActive(true);
		} else if (selectedController.Equals("Wireless Controller"))
		{
			//Dualshock 4
			_xboxText.SetActive(false);
			_psText.SetActive(true);
			_keyboardText.SetActive(false);
			_targetImage.sprite = _ps4ControllerImage;
		}
		else
		{
			//XboxController
			_xboxText.SetActive(true);
			_psText.SetActive(false);
			_keyboardText.SetActive(false);
			_targetImage.sprite = _xBoxControllerImage;
		}
	}
}
