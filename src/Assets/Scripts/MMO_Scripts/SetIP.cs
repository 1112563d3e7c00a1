/*
 * Gives the master-server connector an address, either from two input fields or from inspector
 * values. The overwrite and Login flags are one-shot inspector triggers: Update performs the
 * action and then clears the flag, so it runs once.
 */
using UnityEngine;
using UnityEngine.UI;
using Barebones.MasterServer;

public class SetIP : MonoBehaviour
{
    [SerializeField] QuickAuthUi _quickAuthUI;
    [SerializeField] ConnectionToMaster _connector;
    [SerializeField] InputField _IPField;
    [SerializeField] InputField _portField;

    [SerializeField] string ip;
    [SerializeField] int port;
    [SerializeField] bool overwrite;
    [SerializeField] bool Login;

    void Update()
    {
        if (overwrite == true)
        {
            _connector.SetIP_Port(ip, port);
            overwrite = false;
        };

        if (Login == true)
        {
            _quickAuthUI.OnGuestAccessClick();
            Login = false;
        }
    }

    public void SetIP_Port()
    {
        // Convert.ToInt32 throws a FormatException when the port text is empty or not numeric.
        _connector.SetIP_Port(_IPField.text, System.Convert.ToInt32(_portField.text));
    }
}
