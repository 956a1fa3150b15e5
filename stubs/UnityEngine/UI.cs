// Stand-in for Unity's UI components (UnityEngine.UI): a label, a button and a text field. Taps
// and typing come from the host (the example).
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = string.Empty;
	}

	public class Button : Behaviour {
	}

	public class InputField : Behaviour {
		public string text = string.Empty;
	}
}
