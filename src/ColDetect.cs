/*
 * Reacts to this car's physics contacts by the layer of the other collider. It plays a hit sound,
 * and for the player it also sets achievement flags, plays the struck obstacle parent's sound, and
 * turns the car slightly while it stays pressed against a Collisions-layer surface in front of it.
 */
using UnityEngine;

public class ColDetect : MonoBehaviour
{
    public AudioSource collCollAudio;
    public AudioSource collCarAudio;

    private CarScript cs;
    private float angleVelocity;


    /// <summary>
    /// Layer indices are looked up by name once and shared by all instances.
    /// </summary>
    private static int carLayer = LayerMask.NameToLayer("Car");
    private static int collisionsLayer = LayerMask.NameToLayer("Collisions");
    private static int obstaclesLayer = LayerMask.NameToLayer("Obstacle");

    void Awake()
    {
        cs = transform.GetComponent(typeof(CarScript)) as CarScript;
    }

    private void OnCollisionEnter(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            if (contact.otherCollider.gameObject.layer == collisionsLayer)
            {
                collCollAudio.Play();
            }
            else if (!cs.isAI && contact.otherCollider.gameObject.layer == carLayer)
            {
                cs.start.currentConfig.achievements.hitOpponent = true;
                collCarAudio.Play();
            }
            else if (!cs.isAI && contact.otherCollider.gameObject.layer == obstaclesLayer)
            {
                cs.start.currentConfig.achievements.hitObstacle = true;
                contact.otherCollider.transform.parent.audio.Play();
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (!cs.isAI)
        {
            foreach (ContactPoint contact in collision.contacts)
            {
                if (contact.otherCollider.gameObject.layer == collisionsLayer)
                {
                    Vector3 localHit = transform.InverseTransformPoint(contact.point);
                    // Local x is the driving direction, the axis CarScript pushes the engine force
                    // along.
                    if (localHit.x > 0)
                    { //front collision
                        float dotProd = Vector3.Dot(contact.normal.normalized, transform.up.normalized);
                        if (Mathf.Abs(dotProd) < 0.97f)
                        {
                            // SmoothDampAngle from 0 toward 8 degrees, signed by which local y
                            // side the contact is on, yields a small step per physics tick, with
                            // angleVelocity carrying the damping state between calls. Contacts
                            // whose normal lies within the 0.97 dot of transform.up are skipped.
                            // The rotation is about transform.forward, the axis ApplySteering
                            // turns the car around.
                            float angle = Mathf.SmoothDampAngle(0, -8f * Mathf.Sign(localHit.y), ref angleVelocity, 0.2f);
                            transform.Rotate(Vector3.forward, angle);
                        }
                    }
                }
            }
        }
    }
}
