using System;
using UnityEngine;
using Dreamteck.Splines;

[Serializable]
public class SplineList {

    [SerializeField]
	public SplineComputer[] _List;


	/// <summary>
	/// Updates all the splines across all units in this list
	/// </summary>
	public void Setup()
	{
		// _List must be assigned; null entries are skipped.
		for (int i = 0; i < _List.Length; i++)
		{
			if (_List[i] != null)
			{
				_List[i].SetUpTransform();
			}
		}
	}
}
