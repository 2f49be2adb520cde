/*
 * Wraps the turtle's Rigidbody2D and predicts its flight. Setting a velocity or body, or any
 * collision, turns prediction back on. FixedUpdate then plots up to 100 fixed steps with circle
 * casts, draws the path and moves groundCollider to the last plotted x. Prediction stays on each
 * step until a cast hits something.
 */
using UnityEngine;

public class TurtlePhysics : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rBody;
    [SerializeField] private CircleCollider2D circleCollider;
    [SerializeField] private TurtlePhysicsData physicsData;
    [SerializeField] private GameObject groundCollider;

    private RaycastHit2D predictedHit;
    private bool predictPath = true;


	public Vector2 Velocity
	{
		get
		{
			return rBody.velocity;
		}
		set
		{
			rBody.velocity = value;
			predictPath = true;
		}
	}

	public Rigidbody2D Rigidbody
	{
		get
		{
			return rBody;
		}
		set
		{
			rBody = value;
			predictPath = true;
		}
	}

	private void FixedUpdate()
    {
        if (predictPath)
        {
            if(rBody.velocity.sqrMagnitude > 0)
            {
                // Casts from the collider's centre, not from the transform position.
                var plotted = Plot(rBody, circleCollider, circleCollider.bounds.center, rBody.velocity, 100, out predictedHit);
                for (int i = 0; i < plotted.Length - 1; i++)
                {
                    Debug.DrawLine(plotted[i], plotted[i + 1], Color.green, 1);
                }
                // The ground collider follows the predicted end point along x only.
                groundCollider.transform.position = groundCollider.transform.position.With(x: plotted[plotted.Length - 1].x);
            }
        }

		if (predictedHit.collider != null)
		{
			// Once a hit is found, prediction pauses until the next velocity set or collision.
			predictPath = false;

			Debug.DrawLine(predictedHit.point, predictedHit.point + predictedHit.normal * 5, Color.cyan, 5);
        }
    }

    private Vector2[] Plot(Rigidbody2D rigidbody, CircleCollider2D collider, Vector2 pos, Vector2 velocity, int steps, out RaycastHit2D hit)
    {
        Vector2[] ret = new Vector2[steps];
		float timestep = Time.fixedDeltaTime;
		// Gravity is applied per step as a change in displacement: with a timestep of 0.02,
		// gravity of -9.81 and scale 1, each step adds -0.003924 to y.
		Vector2 gravityAccel = Physics2D.gravity * rigidbody.gravityScale * timestep * timestep;
		float gravityAccelMag = Physics2D.gravity.magnitude * rigidbody.gravityScale * timestep * timestep;
		// Linear drag shrinks every step's motion by this factor.
		float drag = 1f - timestep * rigidbody.drag;
		Vector2 moveStep = velocity * timestep;
		float moveStepMag = velocity.magnitude * timestep;
		ret[0] = pos;
		for (int i = 1; i < steps; i++)
        {
            moveStep += gravityAccel;
            moveStep *= drag;
            moveStepMag += gravityAccelMag;
            moveStepMag *= drag;

            // Sweeps the circle over the coming step to find the first collider in its way.
            hit = Physics2D.CircleCast(pos, collider.radius, moveStep, moveStepMag);
            if (hit.collider != null)
            {
                for (int j = i; j < steps; j++)
                {
                    // Remaining points repeat the last clear position, so the drawn path ends at
                    // the obstacle.
                    ret[j] = ret[i - 1];
                }
                return ret;
            }

            pos += moveStep;
            ret[i] = pos;
        }

        // A default hit with no collider means the plot found no obstacle.
        hit = new RaycastHit2D();
        return ret;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        predictPath = true;
        // With the default groundFriction of 0.5, every contact halves the velocity.
        rBody.velocity = rBody.velocity * physicsData.groundFriction;
    }
}
