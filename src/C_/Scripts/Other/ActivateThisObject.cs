/*
 * Switches on the assigned camera UI object in Awake, if one is set, and exposes it through the
 * read-only CameraUI property.
 */
using UnityEngine;

public class ActivateThisObject : MonoBehaviour
{
    #region Public Properties

    public GameObject CameraUI
    {
        get
        {
            return _cameraUI;
        }
    }

    #endregion Public Properties

    #region Private Methods

    private void Awake()
    {
        if (_cameraUI != null)
        {
            _cameraUI.SetActive(true);
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    #endregion Private Methods

    #region Private Fields

    [SerializeField] private GameObject _cameraUI;

    #endregion Private Fields
}
