// Stand-in for Unity's UI (UnityEngine.UI) and TextMesh Pro (TMPro): components that hold what the game sets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI {
	public abstract class Graphic : MonoBehaviour {
		public Color color = Color.white;
		public Material material { get; set; } = new Material();
		/// <summary>
		/// Returns material unchanged, while Unity's Graphic first passes it through the object's
		/// IMaterialModifier components.
		/// </summary>
		public virtual Material materialForRendering => material;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic {
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
	}

	public class Text : MaskableGraphic {
		public string text { get; set; } = "";
	}

	public class Dropdown : MonoBehaviour {
		public class OptionData {
			public string text;
			public OptionData (string _text) { text = _text; }
		}
		public List<OptionData> options = new List<OptionData>();
		public int value { get; set; }
		public void ClearOptions () { options.Clear(); value = 0; }
		public void AddOptions (List<string> _options) => options.AddRange(_options.Select(o => new OptionData(o)));
	}
}

namespace TMPro {
	public class TMP_Text : UnityEngine.MonoBehaviour {
		public string text { get; set; } = "";
	}
	public class TextMeshPro : TMP_Text { }
}
