/*
 * Pushes the controller in a straight line toward where the target stood when the action began,
 * for the length of the action's timer, facing along that line.
 */
using UnityEngine;

public class Charge3D : Action
{
    Vector3 direction;
    Transform target;
    float SpeedModifier = 1.0f;
    public Charge3D(Transform target, float time)
    {
        Timer = new Meter(time);
        this.target = target;
    }

    public Charge3D(Transform target, float time, float speed)
    {
        Timer = new Meter(time);
        this.target = target;
        SpeedModifier = speed;
    }

    protected override AIResult Initialize()
    {
        // The direction is fixed once, so the charge does not follow a moving target; a target at
        // the same position normalizes to zero and gives no push.
        direction = (target.position - controller.transform.position).normalized;
        return AIResult.SUCCESS;
    }
    protected override AIResult Run()
    {
        if (base.Run() == AIResult.SUCCESS)
        {
            return AIResult.SUCCESS;
        }

        // Example: a target 10 units along +x with speed 2 sends AddForce (2, 0, 0) on each run.
        controller.gameObject.SendMessage("AddForce", direction * SpeedModifier);
        controller.transform.LookAt(controller.transform.position + direction);


        return AIResult.INPROGRESS;
    }
}
