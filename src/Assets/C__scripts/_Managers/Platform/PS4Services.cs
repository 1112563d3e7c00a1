using System;
using System.Collections.Generic;
using UnityEngine;


#if UNITY_PS4
using UnityEngine.PS4;
using UnityEngine.PS4.NpToolkit.WebApi;
using UnityEngine.PS4.NpToolkit.Core;
using UnityEngine.PS4.NpToolkit;
using UnityEngine.PS4.NpToolkit.NpCommon;

using Sce.Pss.Core.Graphics;

using System.IO.MemoryMappedFiles;

#endif

public class PS4Services : MonoBehaviour
{
	public delegate void OnAuthReceivedDelegate(string authCode);
	public OnAuthReceivedDelegate OnAuthReceived;

	static PS4Services instance; 

	const string PSN_CLIENT_ID = "00000000-0000-0000-0000-000000000000";

	
	List<int> unlockedThropies = new List<int>();

	public static PS4Services Instance 
	{
		get
		{
			if (instance == null)
			{
				Debug.LogError("PS4Services not found");
			} 
			return instance;
		}
	}

	public static int TROPHY_STARTED_RACE = 100; //The trophy ID that unlocks after starting a race.



	void Awake()
	{
		if (instance == null) {
			instance = this;
		} else {
			Destroy (this);
		}

	}


	void Start()
	{
		InitialiseNpToolkit();
	}



	public void InitialiseNpToolkit()
	{
    }


	public void getAuthCode()
	{
	}

	public void RegisterTrophyPack()
	{
	}


	public void UnlockTrophy(int trophyId)
	{
	}

	public void GetUnlockedTrophies()
	{
	}

	UInt32 getServiceLabel()
	{

		return 0;
	}
}
