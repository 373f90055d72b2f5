/*
 * Groups saved objects by name into three parallel lists of equal length: names, a type label and
 * an ObjectData of positions. A repeated name only appends a position to its existing entry, so
 * each name appears once.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectNames
{
	public List<string> names;
	public List<string> types;
	public List<ObjectData> pos;

	public void AddName(CharacterControl _object, bool overwrite = false)
	{
		// Overwrite resets all three lists together so their indexes stay aligned.
		if (names == null || overwrite)
		{
			names = new List<string>();
			pos = new List<ObjectData>();
			types = new List<string>();
		}

		string name = _object.name;

		if (names.Contains(name))
		{
			pos[names.IndexOf(name)].AddPos(_object, false);
		}
		else
		{
			ObjectData data = new ObjectData();
			data.AddPos(_object, false);
			names.Add(_object.name);
			pos.Add(data);
			types.Add(GetTypeString(_object));
		}
	}
	/// <summary>
	/// Maps object types to label strings. Any type not listed falls back to Items.
	/// </summary>
	private string GetTypeString(CharacterControl _object)
	{
		if (_object.type == CharacterControl.object_type.FOOD)
			return "Food";
		if (_object.type == CharacterControl.object_type.FACE)
			return "Glasses";
		if (_object.type == CharacterControl.object_type.HAT)
			return "Hats";
		if (_object.type == CharacterControl.object_type.OTHER)
			return "Items";
		if (_object.type == CharacterControl.object_type.CHARACTER)
			return "Characters";
		return "Items";
	}

	public string SaveToString()
	{
		return JsonUtility.ToJson(this);
	}
}
