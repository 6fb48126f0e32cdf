// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.EventSystems): UI components kept as state. Not Unity's code.
namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour { }
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public class BaseEventData {
		public EventSystem currentInputModule { get; }
		public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
	}
	public class PointerEventData : BaseEventData {
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public Vector2 position;
		public GameObject pointerPress;
		public InputButton button;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
}

namespace UnityEngine.UI {
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour {
		public Color color = Color.white;
	}
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic {
		public string text = "";
		public Font font;
	}
	public class Image : MaskableGraphic {
		public Sprite sprite;
	}
	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}
	public class Button : Selectable { }
	public class Slider : Selectable {
		float min, max = 1f, val;
		public float minValue { get => min; set { min = value; val = Mathf.Clamp(val, min, max); } }
		public float maxValue { get => max; set { max = value; val = Mathf.Clamp(val, min, max); } }
		public float value { get => val; set => val = Mathf.Clamp(value, min, max); }
	}
}
