/*
 * Records the spawn position and gravity scale at start, then zeroes gravity so the turtle waits
 * until the first launch two seconds later. Each Fire1 press queues another delayed launch. A
 * launch resets position and velocity, restores gravity and applies a random force. Update passes
 * vertical velocity to the animator.
 */
using System.Collections;
using UnityEngine;

public class TurtleController : MonoBehaviour
{
	[SerializeField] private TurtlePhysicsData physicsData;
	[SerializeField] private TurtlePhysics physics;
	[SerializeField] private Animator animator;

	private float previousGravity;

    private Vector3 startPosition;

    private int verticalVelocityHash = Animator.StringToHash("VerticalVelocity");
	private int launchHash = Animator.StringToHash("Launch");
	private int stopHash = Animator.StringToHash("Stop");
	private int resetHash = Animator.StringToHash("Reset");

	private void Start()
	{
        startPosition = transform.position;
		// The real gravity scale is saved here so LaunchRoutine can restore it after the
		// zero-gravity wait.
		previousGravity = physics.Rigidbody.gravityScale;
		physics.Rigidbody.gravityScale = 0;

		StartCoroutine(LaunchRoutine());
	}

	private void Update()
	{
		if (Input.GetButtonDown("Fire1"))
		{
			StartCoroutine(LaunchRoutine());
		}

		animator.SetFloat(verticalVelocityHash, physics.Velocity.y);


		if (physics.Velocity.sqrMagnitude > 1)
		{

		}
		else if (physics.Velocity.sqrMagnitude > 0)
		{

		}
	}

	private IEnumerator LaunchRoutine()
	{
		yield return new WaitForSeconds(2);
		animator.SetTrigger(launchHash);
		
		transform.position = startPosition;
		
		physics.Velocity = Vector3.zero;

		physics.Rigidbody.gravityScale = previousGravity;
		// Each axis is drawn independently; with the default range of 500 to 1000, every launch
		// pushes up and to the right.
		physics.Rigidbody.AddForce(new Vector2(
			UnityEngine.Random.Range(physicsData.launchSpeed.MinValue, physicsData.launchSpeed.MaxValue), 
			UnityEngine.Random.Range(physicsData.launchSpeed.MinValue, physicsData.launchSpeed.MaxValue)));
    }
}
