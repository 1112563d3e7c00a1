/*
 * Backs one bot-name row in the options menu: an input field for the name and a dropdown for a
 * per-row choice. CheckName fills an empty field with a generated name. It then regenerates the
 * name while it clashes with another slot in GameSetupScript.Instance.FunNamesList. The row's own
 * slot, set through SetIndex, is left out of that check.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemInputBotNameControl : MonoBehaviour
{

    [SerializeField]
    private InputField _inputField;
    [SerializeField]
    private Button _button;   
    [SerializeField]
    private TMP_Dropdown _dropdown;

    private EventSystem _eventSystem;
	private Rewired.Player _player;
    /// <summary>
    /// Slot this row owns in FunNamesList; -1 matches no slot, so until SetIndex is called
    /// NameIsTaken checks all eight entries.
    /// </summary>
    private int _botIndex = -1;

    void Start ()
    {
		_eventSystem = EventSystem.current.GetComponent<EventSystem>();
		_player = Rewired.ReInput.players.GetPlayer(0);
    }
    void Update()
    
    {

    }

    public void GenerateRandomName()
    {
        _inputField.text = GameSetupScript.Instance.GenerateRandomName();
    }

    public void Settext( string text)
    {
        _inputField.text = text;
    }

    public string GetText()
    {
        return _inputField.text;
    }

    public void SetInput(string text)
    {
        _inputField.text = text;

    }

    public void SetDefaultOption(int optionNr)
    {
        _dropdown.value = optionNr;
        _dropdown.RefreshShownValue();
    }

    public int GetCurrentValue()
    {
        return _dropdown.value;
    }

    public void CheckName()
    {
        string botName = _inputField.text;

        if( botName.Equals( string.Empty ) )
        {
            _inputField.text = GameSetupScript.Instance.GenerateRandomName();
            botName = _inputField.text;
        }

        int tries = 0;
        // Gives up after 50 generated names, so the field can still hold a taken name when the
        // loop ends.
        while (tries < 50 && NameIsTaken(botName, _botIndex))
        {
            // try to generate a random name 50 times

            _inputField.text = GameSetupScript.Instance.GenerateRandomName();

            botName = _inputField.text; 
            tries++;
        }


    }

    public bool NameIsTaken(string botName, int index)
    {
        // Compares case-insensitively against slots 0 to 7 only, so "Bob" here clashes with "bob"
        // in any other slot.
        for (int i = 0; i < 8; i++)
        {
            if (i != index)
            {
                if (GameSetupScript.Instance.FunNamesList[i].ToLower().Equals(botName.ToLower()))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void SetIndex(int index)
    {
        _botIndex = index;
    }


}
