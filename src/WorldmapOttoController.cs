/*
 * Moves this object between a start and an end point along a curve, with progress going from 0 to
 * 1 over flyTime seconds and wrapping around. Flip reverses the direction and mirrors the object
 * horizontally.
 */
using UnityEngine;

public class WorldmapOttoController : MonoBehaviour
{
	[Header("Movement settings")]
	[SerializeField]
	private Transform startPoint;

	[SerializeField]
	private Transform endPoint;

	[SerializeField]
	private AnimationCurve flyCurve;

	[SerializeField]
	private float flyTime = 10;

	private float curvePoint;
	private Vector3 pointDistance;
	private int direction = 1;

	private void Awake()
	{	
		// The start-to-end distance is fixed at Awake, while the start position is read fresh each
		// frame.
		pointDistance = endPoint.position - startPoint.position;
	}

	private void Update()
	{
		curvePoint += (Time.deltaTime / flyTime) * direction;

		if(direction > 0 && curvePoint >= 1)
		{
			// Wrapping keeps the overshoot: 1.03 becomes 0.03, so the object restarts at the
			// curve's beginning.
			curvePoint--;
		}
		else if (direction < 0 && curvePoint <= 0)
		{
			curvePoint++;
		}

		transform.position = startPoint.position + pointDistance * flyCurve.Evaluate(curvePoint);
	}

	public void Flip()
	{
		direction = -direction;
		transform.localScale = transform.localScale.With(x: -transform.localScale.x);
	}
}
