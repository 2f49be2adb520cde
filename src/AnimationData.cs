/*
 * Stores a chain of cubic Bezier segments as a flat point array plus one BezierPointMode per
 * anchor, together with the timing and randomness settings that AnimateTo reads. Every third point
 * (0, 3, 6, ...) is an anchor and the points between are handles. SetPoint and SetPointMode keep
 * the handles around each interior anchor consistent with its mode, while SetPointRaw bypasses
 * this.
 */
using System;
using UnityEngine;

public class AnimationData : ScriptableObject
{
	[SerializeField]
	private BezierPointMode[] modes;
	[SerializeField]
	private Vector3[] points;

	public AnimationClip animationClip;

	public float animationTime;
	public float animationTimeDispersion;
	public float positionScaleRandomness;
	public float positionOffsetRandomness;

	public int rotations;

	public Action callback;

	public int CurveCount {
		get {
			// Segments share anchors, so 4 points make 1 curve and 7 make 2.
			return (PointCount - 1) / 3;
		}
	}

	public int PointCount {
		get {
			return points.Length;
		}
	}

	public Vector3 GetPoint (int index) {
		return points[index];
	}

	public void SetPoint (int index, Vector3 point) {
		// Moving an anchor shifts both adjacent handles by the same delta, keeping the local
		// shape.
		if (index % 3 == 0) {
			Vector3 delta = point - points[index];
			if (index > 0) {
				points[index - 1] += delta;
			}
			if (index < points.Length - 1) {
				points[index + 1] += delta;
			}
		}
		points[index] = point;
		EnforceConstraints(index);
	}

	public void SetPointRaw(int index, Vector3 point) {
		points[index] = point;
	}

	public BezierPointMode GetPointMode (int index) {
		// Maps a point to its anchor's mode: indices 2, 3 and 4 all use mode 1.
		return modes[(index + 1) / 3];
	}

	public void SetPointMode (int index, BezierPointMode mode) {
		modes[(index + 1) / 3] = mode;
		EnforceConstraints(index);
	}

	private void EnforceConstraints (int index) {
		int modeIndex = (index + 1) / 3;
		BezierPointMode mode = modes[modeIndex];
		// The first and last anchors have only one handle each, so there is nothing to enforce.
		if (mode == BezierPointMode.Free || modeIndex == 0 || modeIndex == modes.Length - 1) {
			return;
		}

		int middleIndex = modeIndex * 3;
		int fixedIndex, enforcedIndex;
		// The handle on the edited side stays fixed and the opposite one is recomputed; editing
		// the anchor itself fixes the earlier handle.
		if (index <= middleIndex) {
			fixedIndex = middleIndex - 1;
			enforcedIndex = middleIndex + 1;
		} else {
			fixedIndex = middleIndex + 1;
			enforcedIndex = middleIndex - 1;
		}

		Vector3 middle = points[middleIndex];

		// Mirrored puts the enforced handle opposite the fixed one at equal distance; Aligned
		// keeps the opposite direction but the enforced handle's own distance.
		Vector3 enforcedTangent = middle - points[fixedIndex];
		if (mode == BezierPointMode.Aligned) {
			enforcedTangent = enforcedTangent.normalized*Vector3.Distance(middle, points[enforcedIndex]);
		}
		points[enforcedIndex] = middle + enforcedTangent;
	}

	public void Initialize()
	{
		animationTime = 1;
		points = new[] {
			new Vector3(0f, 0f, 0f),
			new Vector3(0.1f, 0.1f, 0f),
			new Vector3(0.2f, 0.1f, 0f),
			new Vector3(0.3f, 0.1f, 0f)
		};
		modes = new[] {
			BezierPointMode.Mirrored,
			BezierPointMode.Mirrored
		};
	}

	public void AddCurve () {
		// The new segment starts at the old end anchor; the three appended points become two
		// handles and a new end anchor, whose mode copies the previous one.
		Vector3 point = points[points.Length - 1];
		Array.Resize(ref points, points.Length + 3);
		point.x += 0.1f;
		point.y += 0.1f;
		points[points.Length - 3] = point;
		point.y -= 0.2f;
		point.x += 0.01f;
		points[points.Length - 2] = point;
		point.x += 0.1f;
		point.y += 0.1f;
		points[points.Length - 1] = point;
		Array.Resize(ref modes, modes.Length + 1);
		modes[modes.Length - 1] = modes[modes.Length - 2];
		// points.Length - 4 is the former end anchor, now interior, so its handles are aligned to
		// its mode.
		EnforceConstraints(points.Length - 4);
	}

	public void RemoveCurve()
	{
		// At least one segment of 4 points is always kept.
		if (points.Length > 4)
		{
			Array.Resize(ref points, points.Length - 3);
			Array.Resize(ref modes, modes.Length - 1);
		}
	}
}
