/*
 * Bridges the memory card game to the native memcard_engine library. StartEngine passes the board,
 * SendEvent queues one input event and advances the engine a tick, and GetResponse reads back an
 * output event by index. The native engine is shut down whenever this component is disabled or
 * destroyed, or the app quits.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace RalneLia.MemoryGame.Engine {
   public class MemoryEngine : MonoBehaviour
	{
		private int levelItemCount;

       private void OnDisable()
		{
			Engine.Shutdown();
		}

		void OnApplicationQuit()
		{
			Engine.Shutdown();
		}

		private void OnDestroy()
		{
			Engine.Shutdown();
		}

		public void StartEngine(uint[,] level)
		{
			levelItemCount = level.GetLength(0) * level.GetLength(1);
			Engine.Initialize((uint)level.GetLength(0), (uint)level.GetLength(1), level);
		}

		public void SendEvent(EventInType type, int cardIndex)
		{
			Engine.EventIn e = new Engine.EventIn()
			{
				idx = (uint)cardIndex,
				type = (uint)type
			};

			// Each input is followed by a tick, so one event is processed before any response is
			// read.
			Engine.PutEvent(ref e);
			Engine.Tick();
		}

		public Response GetResponse(int index)
		{
			Engine.EventOut e = new Engine.EventOut();
			Engine.GetEvent(ref e, (uint)index);

			return new Response()
			{
				index = (int)e.idx,
				type = (EventOutType)e.type
			};
		}

       public class Engine {
          [DllImport("memcard_engine")]
          public static extern void Initialize(uint size_x, uint size_y, uint[,] level);
          [DllImport("memcard_engine")]
          public static extern void PutEvent(ref EventIn e);
          [DllImport("memcard_engine")]
          public static extern void Tick();
          [DllImport("memcard_engine")]
          public static extern void GetEvent(ref EventOut e, uint i);
          [DllImport("memcard_engine")]
          public static extern void Shutdown();

          /// <summary>
          /// Field order, type then idx, sets the layout that the native calls read and write.
          /// </summary>
          public struct EventIn
          {
             public uint type;
             public uint idx;
          }

          public struct EventOut
          {
             public uint type;
             public uint idx;
          }
       }

       public enum EventInType
		{
			none = 0,
			open,
			max
		}

		public enum EventOutType
		{
			none = 0,
			opened,
			closed,
			removed,
			max
		}

		public struct Response
		{
			public int index;
			public EventOutType type;
		}
	}
}
