/*
 * Refresh stores 1 under a fixed key in saved data.
 */
using UnityEngine;
using CalneNor;

public class RefreshSavedData : MonoBehaviour {

	public const string REFRESH_KEY = "refresh_all_positions";

	public void Refresh() {
		SavedData.SetInt (REFRESH_KEY, 1);
	}

}
