using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using I2.Loc;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

#if (!UNITY_STANDALONE)
using UnityEngine.PS4;
#endif

public class PS4Manager : MonoBehaviour
{
	public const string TITLE_ID_EUROPE = "NPXX00000_00";
	public const string TITLE_ID_US = "NPXX00000_00";

	private bool gameInBackground = false;
	private static PS4Manager instance;

	string authCode;

	public static PS4Manager Instance
	{
		get
		{
			if (instance == null)
			{
				Debug.LogError("PS4 Manager not found");
			} 
			return instance;
		}
	}

	public string AuthCode{ get { return authCode; } }

	void Awake()
	{
        Destroy(gameObject);

        //If no other instance, set instance & init
        if (instance == null)
		{
			init();
			initPlayerPrefs();
		}
		else
			Destroy(gameObject);
	}

	IEnumerator Start () 
	{
		yield return new WaitWhile(delegate { return !GS.Available; });

		new DeviceAuthenticationRequest().Send((response) =>
		{
			Debug.Log("deviceLogin complete");
		});
	}

	void initPlayerPrefs ()
	{
	}

	void init()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);

		if (!PlayerPrefs.HasKey("I2 Language"))
			LocalizationManager.CurrentLanguage = Application.systemLanguage.ToString();
    }

	void Update ()
	{
	}


	public void playerSelectedOnStartScreen()
	{
	}


    void OnAuthReceived(string authCode)
	{
		Debug.Log("OnAuthReceived : " + (string.IsNullOrEmpty(authCode) ? "empty" : "received"));

		PS4Services.Instance.OnAuthReceived -= OnAuthReceived;

		this.authCode = authCode;

		
		LoadingScreenManager.LoadScene("MenuScene", 1);

	}

	public int getActiveUserId ()
	{

        return -1;
	}
	public string getActiveUserName ()
	{

		
		return "player 1";
	}
}
