/*
 * Moves the controller sideways for the length of its Timer, pushing it each tick through an
 * AddForce message and reversing whenever the path ahead is blocked. Initialize picks the starting
 * side, Run ticks the inherited Timer and steers, and FaceMovement optionally turns the body
 * toward its walk movement.
 */
using UnityEngine;
public class Strafe : Action {
    private Vector3 direction;
    private Transform target;
    private bool FaceMovement;
    /// <summary>
    /// The shorter constructors keep these defaults: a 4-unit start check, speed factor 1 and no
    /// facing.
    /// </summary>
    private float ObstacleCheckDistance = 4;
    private float SpeedModifier = 1;
    public Strafe(Transform target,float time) {
        Timer = new Meter(time);
        this.target = target;
    }
    public Strafe(Transform target,float time,float speed) {
        Timer = new Meter(time);
        this.target = target;
        SpeedModifier = speed;
    }
    public Strafe(Transform target,float time,float speed,bool faceMovement) {
        Timer = new Meter(time);
        this.target = target;
        SpeedModifier = speed;
        FaceMovement = faceMovement;
    }
    public Strafe(Transform target,float time,float speed,bool faceMovement,float ObstacleCheckDistance) {
        Timer = new Meter(time);
        this.target = target;
        SpeedModifier = speed;
        FaceMovement = faceMovement;
        this.ObstacleCheckDistance = ObstacleCheckDistance;
    }
    protected override AIResult Initialize() {
        direction = new Vector3(Utilities.RandomSign(),0);
        if(FaceMovement) {
            controller.transform.LookAt(controller.transform.position + controller.GetComponent<Character>().WalkMovement);
        }
        // Looks ObstacleCheckDistance ahead at start (four units unless set) and reverses if that
        // side is blocked, so the strafe begins toward open space.
        if(controller.CheckObstacle(direction * ObstacleCheckDistance) != -1) { 
            direction = new Vector3(-direction.x,0,0);
        }
        return AIResult.SUCCESS;
    }
    protected override AIResult Run() {
        // The inherited timer ends the strafe before any force is applied on the final tick.
        if( base.Run() == AIResult.SUCCESS) {
            return AIResult.SUCCESS;
        }
        // During the run only one unit ahead is probed, a shorter probe than the start check; any
        // CheckObstacle result other than -1 flips the direction.
        if(controller.CheckObstacle(direction * 1) != -1) { 
            direction = -direction;
        }
        controller.gameObject.SendMessage("AddForce",direction * SpeedModifier);
        if(FaceMovement) {
            controller.transform.LookAt(controller.transform.position + controller.GetComponent<Character>().WalkMovement);
        }
        return AIResult.INPROGRESS;
    }
}
