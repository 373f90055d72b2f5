/*
 * Serializable list of x, y positions for one object name, turned into JSON by SaveToString.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectData
{
	public List<Vector2> positions;

	public void AddPos(CharacterControl _object, bool overwrite = false)
	{
		// Passing overwrite discards earlier positions before this one is added.
		if (positions == null || overwrite)
		{
			positions = new List<Vector2>();
		}

		Transform obj_transform = _object.transform;
		positions.Add(new Vector2(obj_transform.position.x, obj_transform.position.y));
	}

	public string SaveToString()
	{
		return JsonUtility.ToJson(this);
	}
}
