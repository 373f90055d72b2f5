using UnityEngine;

public class NotInteractiveObjectType: MonoBehaviour 
{
	/// <summary>
	/// Marker component; type says which kind of non-interactive object this is.
	/// </summary>
	public enum object_type
	{
		WATER_EFFECT,
		TRANSPORTER,
		SPRAY,
		ICE_CUBE,
	}

	public object_type type;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
