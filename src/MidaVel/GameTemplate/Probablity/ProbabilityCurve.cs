/*
 * Turns a serialized Constant or Linear curve into a probability that changes with each read.
 * Every GetProbability call advances a tick and evaluates the curve at it, and SetTick rewinds the
 * count.
 */
using System;
using System.Linq;
using UnityEngine;

namespace MidaVel.GameTemplate.Probablity
{
	[Serializable]
	public class ProbabilityCurve
	{
		[Serializable]
		public enum CurveType
		{
			Constant,
			Linear,
		}

		public CurveType curveType = CurveType.Linear;
		[Range(0f, 1f)]
		public float low;
		[Range(0f, 1f)]
		public float high = 1f;
		[Range(1f, 10f)]
		public int start = 1;
		[Range(1f, 10f)]
		public int end = 1;
		[Range(0f, 9f)]
		public int leadingZero = 0;
		public int beginTick = 0;
		bool init;

		/// <summary>
		/// Inspector menu action that rebuilds the serialized curve so it can be previewed without
		/// entering play mode.
		/// </summary>
		[ContextMenu("make curve")]
		void Doit()
        {
			curve = CreateCurve();

		}

		int tick = 0;
		[SerializeField] AnimationCurve curve;

		public float GetProbability()
		{
			// Initialization is lazy, so the first read rebuilds the curve and sets tick to
			// beginTick. That read overrides any SetTick made before it.
			if (!init)
				Initialize();
			// The tick advances before evaluation. With beginTick 0, start 1, end 5, low 0.2 and
			// high 1, the first read evaluates time 1 and returns 0.2. From tick 5 onward the
			// curve holds its last value of 1.
			tick++;
			return curve.Evaluate(tick);
		}

		public void Initialize()
		{
			init = true;
			curve = CreateCurve();
			tick = beginTick;
		}

		public void SetTick(int tick)
		{
			this.tick = tick;
		}

		AnimationCurve CreateCurve()
		{
			AnimationCurve curve = AnimationCurve.Constant(0, 0, 0);
			if (curveType == CurveType.Constant)
			{
				// Constant ignores high and yields low from start to end.
				curve = AnimationCurve.Constant(start, end, low);
			}
			else if (curveType == CurveType.Linear)
			{
				curve = AnimationCurve.Linear(start, low, end, high);
			}


			// This adds zero keys at times 1 through leadingZero+1 and shifts the original keys
			// later by leadingZero.
			if (leadingZero > 0)
				curve.keys =
					Enumerable.Range(1, leadingZero + 1).Select(i => new Keyframe(i, 0, 0, 0, 0, 0))
							  .Concat(curve.keys.Select(k => new Keyframe(k.time + leadingZero, k.value, k.inTangent, k.outTangent, k.inWeight, k.outWeight))).ToArray();
			return curve;
		}
	}
}
