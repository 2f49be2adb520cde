using System.Linq;
using System.Reflection;
using RalneLia.CakeGame;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    /// <summary>Touches on world objects through the game's InputManager, in a scene with a camera and the input manager.</summary>
    public class InputTests : EngineTest
    {
        /// <summary>Opens a scene of the camera, the InputManager and these root objects ("Clickable BoxCollider2D"),
        /// and puts each input listener among the manager's listeners, as the scene's shared listener set does.</summary>
        static void Open(params string[] roots)
        {
            EngineSettings.Scenes["Input"] = new[] { "Camera", "InputManager" }.Concat(roots).ToList();
            EngineLoop.Boot("Input");
            EngineLoop.RunFrames(1);
            var listeners = Field<InputListenerSet>(Object.FindObjectOfType<InputManager>(), "listeners");
            foreach (var listener in Object.FindObjectsOfType<MonoBehaviour>().OfType<IInputListener>())
                listeners.AddListener(listener);
        }

        static T Field<T>(object target, string name)
            => (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

        static T At<T>(float x, float size = 1) where T : Component
        {
            var c = Object.FindObjectOfType<T>();
            c.transform.position = new Vector3(x, 0, 0);
            c.GetComponent<BoxCollider2D>().size = Vector2.one * size;
            return c;
        }

        [Fact]
        public void A_tap_on_a_clickable_clicks_it_and_the_click_listeners_hear_it()
        {
            Open("Clickable BoxCollider2D", "ClickListener");
            var clickable = At<Clickable>(-3);
            int clicks = 0;
            Field<UnityEvent>(clickable, "click").AddListener(() => clicks++);
            var heard = Vector3.zero;
            Object.FindObjectOfType<ClickListener>().onClickUp.AddListener(t => heard = t.ScreenPosition);

            EngineInput.Tap(clickable.gameObject);

            Assert.Equal(1, clicks);
            Assert.Equal(EngineInput.ScreenPoint(clickable.gameObject), (Vector2)heard);
        }

        [Fact]
        public void A_drag_moves_a_draggable_and_drops_it_on_the_receiver_under_it()
        {
            Open("CakeItem BoxCollider2D", "CakeLayer BoxCollider2D", "SoundManager SoundPool");
            var item = At<CakeItem>(-3);
            var layer = At<CakeLayer>(4, 2);

            EngineInput.Drag(item.gameObject, layer.gameObject);

            Assert.Equal(4f, item.transform.position.x, 3);
            Assert.Same(Field<Transform>(layer, "toppingParent"), item.transform.parent);
        }

        [Fact]
        public void A_hold_is_heard_every_frame_until_the_finger_slides_off_the_holdable()
        {
            Open("Holdable BoxCollider2D", "HoldListener");
            var holdable = At<Holdable>(-3);
            int started = 0, ended = 0, held = 0;
            Field<UnityEvent>(holdable, "onHoldStarted").AddListener(() => started++);
            Field<UnityEvent>(holdable, "onHoldEnded").AddListener(() => ended++);
            Field<Vector3Event>(Object.FindObjectOfType<HoldListener>(), "onHold").AddListener(p => held++);

            EngineInput.Hold(holdable.gameObject, 1f);
            Assert.Equal((1, 0), (started, ended));
            Assert.InRange(held, 59, 61);

            EngineInput.Drag(holdable.gameObject, new Vector2(1800, 540));
            Assert.Equal((2, 1), (started, ended));
        }
    }
}
