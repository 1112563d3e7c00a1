/*
 * A persistent singleton dialog with a header, a body and up to two buttons. ShowMsgBox takes
 * button labels either from a MessageBoxType or as strings, stores the two callbacks and activates
 * the dialog. The click handlers run a stored callback and then hide the dialog. Each call
 * replaces the callbacks of the previous one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public enum MessageBoxType
{
    Close,
    Ok,
    OkCancel,
    RetryCancel       
}


public class MessageBox : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject.
    /// </summary>
    public static MessageBox Instance;

    public delegate void BtnDelegate();
    public BtnDelegate LeftBtnDelegate;
    public BtnDelegate RightBtnDelegate;

    [SerializeField] private Button _leftBtn;
    [SerializeField] private Button _rightBtn;

    [SerializeField] private Text _headerText;
    [SerializeField] private Text _bodyText;

    private Text _leftBtnText;
    private Text _rightBtnText;

    void Awake ()
    {
        //Setup singleton
        if (Instance == null) {
            Instance = this;
            // Passing the component keeps its whole GameObject across scene loads; Unity applies
            // this only to root objects.
            DontDestroyOnLoad(this);

            //Cache the texts on the buttons
            _leftBtnText = _leftBtn.GetComponent<Text>();
            // Text is looked up on each button's own GameObject, not its children, so a button
            // without its own Text leaves its field null.
            _rightBtnText = _rightBtn.GetComponent<Text>();

        } else if (Instance != this) {       
            Destroy(gameObject);    
        }
    }
    

    public void ShowMsgBox (MessageBoxType type, string bodyText, BtnDelegate leftClick, BtnDelegate rightClick, string headerText)
    {
        //Set delegates and texts
        LeftBtnDelegate = leftClick;
        // Null callbacks are accepted; the click handler that reads a null callback returns
        // without hiding the dialog.
        RightBtnDelegate = rightClick;
        _bodyText.text = bodyText;
        _headerText.text = headerText;

        //Enable buttons depending on box type
        switch (type)
        {
            // A value outside the four cases leaves the buttons as the previous call set them.
            case MessageBoxType.Close: //Right 'close' button           
                _leftBtn.gameObject.SetActive(false);
                _rightBtn.gameObject.SetActive(true);
                _rightBtnText.text = "Close"; 
                break;
            case MessageBoxType.Ok: //Right 'Ok' button                
                _leftBtn.gameObject.SetActive(false);
                _rightBtn.gameObject.SetActive(true);
                _rightBtnText.text = "Ok";
                break;
            case MessageBoxType.OkCancel: //Left 'Ok' button, right 'cancel' button      
                _leftBtn.gameObject.SetActive(true);
                _leftBtnText.text = "Ok";
                _rightBtn.gameObject.SetActive(true);
                _rightBtnText.text = "Cancel";
                break;
            case MessageBoxType.RetryCancel: //Left 'Retry' button, right 'close' button
                _leftBtn.gameObject.SetActive(true);
                _leftBtnText.text = "Retry";
                _rightBtn.gameObject.SetActive(true);
                _rightBtnText.text = "Close";
                break;
        }
        
        // Activation comes last, so the dialog opens with its texts and buttons already set.
        gameObject.SetActive(true);
    }
    

    public void ShowMsgBox (string leftBtnText, string rightBtnText, string bodyText, BtnDelegate leftClick, BtnDelegate rightClick, string headerText)
    {
        // The right button is always shown, so an empty right label throws, while an empty left
        // label hides the left side instead.
        if(rightBtnText.Length < 1) {
            throw new Exception("[MessageBox] Right button has no text!");
        }

        //Set delegates and texts
        LeftBtnDelegate = leftClick;
        RightBtnDelegate = rightClick;
        _bodyText.text = bodyText;
        _headerText.text = headerText;

        //Enable buttons, set texts
        _rightBtn.gameObject.SetActive(true);
        _rightBtnText.text = rightBtnText;
        if(leftBtnText.Length > 0) {
            _leftBtn.gameObject.SetActive(true);
            _leftBtnText.text = leftBtnText;
        } else {
            // _leftBtnText sits on the left button's own GameObject, so this hides the whole left
            // button.
            _leftBtnText.gameObject.SetActive(false);
        }        
        
        gameObject.SetActive(true);
    }


    //Callback for left click
    public void ClickRightBtn()
    {
        if(LeftBtnDelegate == null) {
            return;
        }
        LeftBtnDelegate();
        // The dialog is hidden after the callback runs, so a callback that opens a new box through
        // ShowMsgBox has that box closed again at once.
        gameObject.SetActive(false);
    }


    //Callback for right click
    public void ClickLeftBtn()
    {
        if(RightBtnDelegate == null) {
            return;
        }
        RightBtnDelegate();
        gameObject.SetActive(false);
    }
}
