/*
 * Advances a car's waypoint when it crosses its active waypoint forward along transform.right, and
 * sends it back one waypoint when it leaves backward and ends behind the waypoint. SetupWaypoint
 * must run first, since a forward pass calls checkpoint.RecordPass.
 */
using UnityEngine;

public class WaypointScript : MonoBehaviour
{
    public void SetupWaypoint(int carsNo, StartScript ss)
    {
        checkpoint = new Checkpoint(carsNo, ss.mh);
    }

    void OnTriggerEnter(Collider other)
    {
        CarScript carscript = (CarScript)other.transform.GetComponent(typeof(CarScript));

        // Objects without a CarScript and cars in time warp are ignored.
        if (!carscript || carscript.timewarpOn)
        {
            return;
        }

		if (carscript && transform == carscript.activeWp)
		{
			// A positive speed along transform.right means a forward crossing; passes through any
			// waypoint other than the car's active one are not counted.
			float m_v = Vector3.Dot(other.transform.rigidbody.velocity, transform.right);
			if (m_v > 0)
			{
				checkpoint.RecordPass(other.transform, carscript);
				carscript.SwitchToNextWaypoint();
				if (carscript.isAI)
				{
                    carscript.ai.state = AiState.Switching;
				}
				else
				{
					carscript.SwitchTargetToNextWaypoint();
				}
			}
		}
    }

	void OnTriggerExit(Collider other)
	{
		CarScript carscript = (CarScript)other.transform.GetComponent(typeof(CarScript));
		
		if (!carscript || carscript.timewarpOn)
		{
			return;
		}
		
		float m_v = Vector3.Dot(other.transform.rigidbody.velocity, transform.right);
		// Only backward exits are checked; GetSide is true when the car ends on the side
		// transform.right points to.
		if (m_v < 0)
		{
			if (new Plane(transform.right, transform.position).GetSide(carscript.transform.position))
			{
				Debug.Log("[" + carscript.driver.name + "]: SAME SIDE SAME SIDE.");
			}
			else
			{
				// the car went through the waypoints in reverse order,
				// so it has to go back to the previous one
				
				Debug.Log("[" + carscript.driver.name + "]: PATH problem - need to go back in waypoints.");
				carscript.SwitchToPrevWaypoint(transform);
			}
		}
	}
	
    public bool[] disallowObstacles;

    private GUIText debugLabel;
    private DebugGui dg;

    [HideInInspector]
    public Checkpoint checkpoint;
}
