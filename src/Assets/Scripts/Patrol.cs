/*
 * Moves a rigidbody back and forth between two points given as offsets from where the object
 * starts. Awake fixes the world endpoints once and places the object at the chosen start.
 * FixedUpdate then either steps it at constant speed and reverses near each end, or, in Smooth
 * mode, eases it along a cosine. The gizmos draw the route, using cached endpoints once the object
 * has started.
 */
using UnityEngine;

public enum StartingLocation { Left, Center, Right }
public class Patrol : MonoBehaviour
{
    /// <summary>
    /// Distance before an endpoint at which the linear mode reverses.
    /// </summary>
    private const float Epsilon = 0.3f;
    public bool canMove = true;
    public float speed;

    public Vector3 point1;
    public Vector3 point2;
    int direction = 0;

    Vector3 p1, p2, delta;

    public StartingLocation startLocation = StartingLocation.Center;

    bool started = false;

    public bool Smooth = false;
    float Current, Speed;

    public bool UseAntiBouncehack = false;

    void Awake()
    {
        p1 = transform.position + point1;
        p2 = transform.position + point2;
        // Unit direction from p1 to p2; direction sets its sign.
        delta = (p2 - p1).normalized;

        switch (startLocation)
        {
            case (StartingLocation.Left):
                transform.position = p1;
                direction = 1;
                Current = 0;
                break;
            case (StartingLocation.Center):
                transform.position = p1 + (p2 - p1) / 2;
                direction = 1;
                // Phase for Smooth mode: cos of 0 maps to p1, π/2 to the midpoint and π to p2,
                // which matches each start position.
                Current = Mathf.PI / 2;
                break;
            case (StartingLocation.Right):
            default:
                transform.position = p2;
                direction = -1;
                Current = Mathf.PI;
                break;
        }

        // Converts linear speed to phase rate so that half a cycle, π radians, covers the full
        // distance. For example, speed 2 over 4 units gives π/2 rad/s, and one leg takes 2 s.
        Speed = speed * Mathf.PI / (p1 - p2).magnitude;
        started = true;
    }

    void FixedUpdate()
    {
        if (canMove)
        {
            if(Smooth)
            {
                Current += Time.deltaTime * Speed;
                // Wraps the phase into [0, 2π) so it doesn't grow without bound.
                Current -= Mathf.Floor(Current / Mathf.PI / 2) * Mathf.PI * 2;
                rigidbody.MovePosition(Vector3.Lerp(p2, p1, Mathf.Cos(Current) * 0.5f + 0.5f));
            }
            else
            {
                rigidbody.MovePosition(transform.position + delta * direction * speed * Time.deltaTime);

                Vector3 dest = (direction > 0) ? p2 : p1;
                Vector3 ddest = dest - transform.position;

                // Projects the remaining gap onto the travel axis. Reverses once that gap is
                // within Epsilon or the object has passed the endpoint.
                if (Vector3.Dot(ddest, delta) * direction <= Epsilon)
                    direction = -direction;
            }
        }
    }

    void OnDrawGizmos()
    {
        // Before Awake, the endpoints follow the transform in the editor. Afterwards the cached
        // ones are drawn, so the route stays still while the object moves.
        var p1 = started ? this.p1 : transform.position + point1;
        var p2 = started ? this.p2 : transform.position + point2;

        Gizmos.color = Color.blue;

        Gizmos.DrawCube(p1, Vector3.one / 2);
        Gizmos.DrawCube(p2, Vector3.one / 2);

        Gizmos.DrawLine(p1, p2);

        Vector3 s;

        switch (startLocation)
        {
            case (StartingLocation.Left):
                s = p1;
                break;
            case (StartingLocation.Center):
                s = p1 + (p2 - p1) / 2;
                break;
            case (StartingLocation.Right):
            default:
                s = p2;
                break;
        }

        Gizmos.color = Color.red;
        Gizmos.DrawCube(s, Vector3.one / 2);
    }
}
