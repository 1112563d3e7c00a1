/*
 * Thin wrapper that lets options menu code set and read the text of one TextMeshPro input field.
 */
using UnityEngine;
using TMPro;

public class ItemInputOptionsControl : MonoBehaviour {

    [SerializeField]
    private TMP_InputField _inputField; 

    void Start () {
		
	}
	
	
	void Update () {
		
	}


    public void Settext(string text)
    {
        _inputField.text = text;
    }

    public string GetText()
    {
        return _inputField.text;
    }
}
