/*
 * Awake stores the inspector-assigned Text in a static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogConsole : MonoBehaviour {

	public static Text log_text;

	public Text text_obj;

	void Awake() {
		log_text = text_obj;
	}

	public static void Trace(string _string) {

	}
}
