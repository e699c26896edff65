// Stand-in for Unity's UI module (UnityEngine.UI): the graphic bases, InputField and ScrollRect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Selectable : UIBehaviour
	{
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped,
		}

		public MovementType movementType { get; set; } = MovementType.Elastic;
	}
}
