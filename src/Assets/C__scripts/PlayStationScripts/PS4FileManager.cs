/*
 * Gives access to a single PS4FileManager through a static property that logs an error when none
 * is registered, and holds the save folder name, two save-data error codes and an icon path. It
 * also exposes callback fields that other code can assign to learn about a loaded save value or a
 * deletion.
 */
using UnityEngine;

using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Api.Requests;

public class PS4FileManager : MonoBehaviour {

    private static PS4FileManager instance;

	/// <summary>
	/// Logs an error when no instance is set but still returns the null reference, so callers have
	/// to check it.
	/// </summary>
	public static PS4FileManager Instance 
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

	const string SAVE_FOLDER = "autoSaveData";
	const uint SCE_SAVE_DATA_ERROR_NOT_FOUND = 0x809F0008;
	const uint SCE_SAVE_DATA_ERROR_BROKEN = 0x809F000F;

	public delegate void OnSaveGameLoadedDelegate(object value);
	public OnSaveGameLoadedDelegate OnSaveGameLoaded;

	public delegate void OnGameDeleteDelegate();
	public OnGameDeleteDelegate OnGameDelete;



    // For the Save Icon
	string iconPathWithinUnity = "Media/StreamingAssets/PS4SaveIcon.png";


    public PS4SaveError saveError;




}
