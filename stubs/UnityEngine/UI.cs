// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.EventSystems): UI components kept as state. Not Unity's code.
namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour { }
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData {
		public Vector2 position;
		public GameObject pointerPress;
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
	}
	public class Image : MaskableGraphic {
		public Sprite sprite;
	}
	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}
	/// <summary>
	/// Unlike Unity's Button, this one has no onClick event.
	/// </summary>
	public class Button : Selectable { }
	public class Slider : Selectable {
		/// <summary>
		/// The minimum is fixed at 0 and there is no onValueChanged, unlike Unity's Slider.
		/// </summary>
		float max = 1f, val;
		public float maxValue { get => max; set { max = value; val = Mathf.Clamp(val, 0f, max); } }
		public float value { get => val; set => val = Mathf.Clamp(value, 0f, max); }
	}
}
