/*
 * Holds one wheel's collider, graphic and velocities, plus bookkeeping for emitting skidmarks.
 */
using UnityEngine;

// Wheel tracks and holds state for each wheel
// including a skidmark between each pair of wheels.
internal class Wheel {
    public WheelCollider collider;
    public Transform wheelGraphic;
    public Vector3 wheelVelo = Vector3.zero; // used in CarAudio
    public Vector3 groundSpeed = Vector3.zero;
 
    // values that must be passed between frames are stored in this state
    // they are saved as state in between frames in the private
    // variables of SkidMarkHelper
    public int lastSkidmark = -1;
    public Vector3 lastEmitPosition = Vector3.zero;
    /// <summary>
    /// Starts at the time the Wheel is constructed.
    /// </summary>
    public float lastEmitTime = Time.time;
}
