/*
 * Shows either the connected or the disconnected sprite on the Image of this object, according to
 * the flag passed to SetConnected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionImageSwitcher : MonoBehaviour
{
	[SerializeField] [Header("Images")]
	private Sprite _connectedImage;
	[SerializeField]
	private Sprite _disconnectedImage;
	private Image _imageComponent;
	
	private void Awake()
	{
		// SetConnected relies on this lookup having run first.
		_imageComponent = GetComponent<Image>();
	}

	public void SetConnected(bool isConnected)
	{
		if (isConnected)
		{
			_imageComponent.sprite = _connectedImage;
		}
		else
		{
			_imageComponent.sprite = _disconnectedImage;
		}
	}
}
