/*
 * A named UI action that carries an untyped payload.
 */
namespace MidaVel.UIActions
{
	[UnityEngine.SerializeField]
	public struct UIAction
	{
		public string name;
		public object payload;
	}
}
