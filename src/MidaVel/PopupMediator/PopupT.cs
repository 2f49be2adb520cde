/*
 * Converts Show's argument into a T view object and hands it to a subclass's Show(T).
 */
using MidaVel.Plugin.LitJson;

namespace MidaVel.PopupMediator
{
    /// <typeparam name="T">
    /// Struct with class members must define a default constructor (parameterless).
    /// </typeparam>
    public class Popup<T> : Popup where T : struct
    {
       

        public T ViewObject { get; protected set; }

        public override void Show(object viewObject)
        {
            base.Show(viewObject);

            if (viewObject is T)
            {
                ViewObject = (T) viewObject;
            }
            else if (viewObject is string)
            {
                ViewObject = JsonMapper.ToObject<T>(viewObject.ToString());
            }

            // base.Show has already run, and a view object that is neither T nor string leaves
            // ViewObject unchanged; this call resolves to Show(T), not back to Show(object).
            Show(ViewObject);
        }

        public virtual void Show(T viewObject)
        {

        }
    }
}
