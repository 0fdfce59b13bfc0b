/*
 * Moves a platform between two waypoints read from a WaypointSystem on the same object. Standing
 * on it for half a second sends it to waypoint 1, and leaving it lets a five-second countdown send
 * it back to waypoint 0. Trigger enter and exit set PlayerOnPlatform for colliders on
 * ActivateLayers. ActionUpdate turns that flag and Timer into CurrentMovement, and
 * GetCombinedMovement returns that per-frame offset.
 */
using UnityEngine;

public class ButtonActivatedPlatform : MovingPlatform
{
    WaypointSystem wp;
    /// <summary>
    /// Shared by both phases: it counts up to 0.5 while a rider waits to start, and down from 5
    /// while the platform moves or is parked without a rider.
    /// </summary>
    public float Timer;
    public bool Moving;
    public bool ReachedDestination;
    public bool PlayerOnPlatform;
    public LayerMask ActivateLayers;
    public override void Start()
    {
        wp = GetComponent<WaypointSystem>();
        base.Start();
    }
    public override void ActionUpdate()
    {


        if (Moving && !ReachedDestination)
        {
            Vector3 direction = wp.WaypointPositions[WaypointIndex] - transform.position;
            // Snaps onto the waypoint when this frame's step would reach or pass it; e.g. Speed 4
            // at 0.02 s covers 0.08 units, so any gap of 0.08 or less ends the trip.
            if (direction.magnitude <= Speed * Time.deltaTime)
            {
                if (WaypointIndex == 1)
                {
                    ReachedDestination = true;
                }
                else
                {
                    // Arriving back at waypoint 0 clears Timer, so the next rider's 0.5 s wait
                    // starts from zero.
                    Timer = 0;
                }
                Moving = false;
                CurrentMovement = direction;
            }
            else
            {
                CurrentMovement = (direction.normalized * Speed * Time.deltaTime);
            }
            {
                transform.position += CurrentMovement;
            }
            // Mid-trip countdown: if no rider is on board for 5 s, the target flips to waypoint 0
            // and the platform turns back.
            if (!PlayerOnPlatform)
            {
                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    WaypointIndex = 0;
                }
            }
            else
            {
                Timer = 5;
            }
        }
        else
        {
            CurrentMovement = Vector3.zero;
            if (PlayerOnPlatform)
            {
                Timer += Time.deltaTime;
                if (Timer >= 0.5f)
                {
                    Moving = true;
                    WaypointIndex = 1;
                    Timer = 5;
                }
            }
            else if (ReachedDestination)
            {
                // Left at the destination: the same countdown takes it back to waypoint 0.
                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    ReachedDestination = false;
                    Moving = true;
                    WaypointIndex = 0;
                }
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // Layer-mask test: the bit for the other object's layer must be set in ActivateLayers.
        if ((ActivateLayers & (1 << other.gameObject.layer)) != 0) PlayerOnPlatform = true;
    }
    void OnTriggerExit(Collider other)
    {
        if ((ActivateLayers & (1 << other.gameObject.layer)) != 0) PlayerOnPlatform = false;
    }
    public override Vector3 GetCombinedMovement()
    {
        return CurrentMovement;
    }
}
