/*
 * Shows TypePicker use: the component also runs in edit mode and logs the picked type every frame.
 * Its qualifier is the nested Base, whose three empty subclasses serve as candidates.
 */
using UnityEngine;
using Midavel.GameTemplate;

namespace Examples
{
	[ExecuteInEditMode]
	public class Example : MonoBehaviour
	{
		[TypePickerQualifier(typeof(Base))]
		public TypePicker typePicker;

		void Update()
		{
			if (typePicker != null)
			{
				Debug.Log("you have picked: " + typePicker.PickedType);
			}
		}

		public class Base
		{
		}

		public class Child1 : Base
		{
		}

		public class Child2 : Base
		{
		}

		public class Child3 : Base
		{
		}
	}
}
