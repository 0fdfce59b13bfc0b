/*
 * Drives an enemy through a behavior tree that subclasses fill in, and answers the sensing and
 * movement queries that tree nodes call back into. Start resolves its components and takes the
 * player's Character as the target. It then sets the z band AOIForward to AOIBack around either a
 * trigger marker or the spawn point, and finally calls BuildBehaviorTree. Each unpaused Update
 * checks NavMesh arrival and then executes the root once. Event flags such as WasHit, hitWall and
 * ReachedGoal are raised during the frame and cleared in LateUpdate, so the tree sees each one for
 * at most one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class AIController : MonoBehaviour
{
    int nextWaypointDistance = 3;
    /// <summary>
    /// Layers that stop movement in CheckObstacle, used both by the forward ray and by the ground
    /// probe.
    /// </summary>
    public LayerMask MovementBlockers = new LayerMask();
    /// <summary>
    /// Layers the public checkLineOfSight ray can hit; a hit on a Character counts as sight, and
    /// any other hit blocks it.
    /// </summary>
    public LayerMask SightBlockers = new LayerMask();
    public Character character;
    Routine Root;
    public bool Activated = false;
    Vector3 pathfindingGoal;
    /// <summary>
    /// While true, Update polls PathToGoal every unpaused frame; PathToGoal clears it on arrival.
    /// </summary>
    public bool CurrentlyPathfinding = false;
    int currentWaypoint = 0;

    Vector3 ShuffleDir = new Vector3(0.0f, 0.0f, 0.0f);
    float ShuffleTimer = 0.0f;

    Vector2 searchArea = new Vector2(12.8f, 12.8f);

    //Trigger State Info
    public Routine TriggerBehavior = null;
    /// <summary>
    /// When true, the area band is centred on TriggerGoal instead of on the spawn position.
    /// </summary>
    public bool WaitUntilTriggered = false;
    public TriggerState State = TriggerState.UNTRIGGERED;
    public Vector3 TriggerGoal = new Vector3();
    /// <summary>
    /// Optional marker transform. In Start its position becomes TriggerGoal only when
    /// WaitUntilTriggered is set, and its object is destroyed in both cases.
    /// </summary>
    public Transform TriggerQue = null;
    /// <summary>
    /// Lower and upper z limits of the area that CheckInArea tests the target against; both are set
    /// in Start.
    /// </summary>
    public float AOIForward = 0.0f;
    public float AOIBack = 0.0f;
    /// <summary>
    /// Raises the origin of the sight ray one unit above the pivot.
    /// </summary>
    Vector3 LOSOffset = new Vector3(0.0f, 1.0f, 0.0f);
    public float ForwardBoundry = 7.0f;
    public float BackwardsBoundry = 4.0f;
    /// <summary>
    /// A negative value removes the range limit in checkLineOfSight.
    /// </summary>
    float MaxSightDistance = 200.0f;
    public bool StayWithinBoundries = false;
    public bool DebugOutput = false;
    /// <summary>
    /// Cleared after every tree execution, so once set it stays true at most until the end of the
    /// next unpaused Update.
    /// </summary>
    public bool interrupting = false;
    public float ObstacleCheckHeight = 5.0f;

    //Hit things
    public bool hitWall = false;
    public bool WasHit = false;
    public Damager HitSource = null;
    public Character target = null;
    public bool ReachedGoal = false;
    public AudioSource aSource;

    // Start is called before the first frame update
    void Start()
    { 
        character = gameObject.GetComponent<Character>();
        target = Player.instance.GetComponent<Character>();
        aSource = gameObject.GetComponent<AudioSource>();

        Root = new Routine(RoutineType.SEQUENCE);
        Root.controller = this;
        Root.loop = true;


        if (WaitUntilTriggered)
        {
            if (TriggerQue != null)
            {
                TriggerGoal = TriggerQue.position;
                Destroy(TriggerQue.gameObject);
            }
            // Example: TriggerGoal.z = 50 with the default boundaries 7 and 4 gives AOIForward 43
            // and AOIBack 54, so the band reaches further toward lower z.
            AOIForward = TriggerGoal.z - ForwardBoundry;
            AOIBack = TriggerGoal.z + BackwardsBoundry;
        }
        else
        {
            if (TriggerQue != null)
            {
                Destroy(TriggerQue.gameObject);
            }
            AOIForward = transform.position.z - ForwardBoundry;
            AOIBack = transform.position.z + BackwardsBoundry;
        }

        target = Player.instance.gameObject.GetComponent<Character>();



        // Runs last because subclasses capture target.transform while they build nodes, so target
        // must already be assigned above.
        BuildBehaviorTree(Root);






    }

    // Update is called once per frame
    void Update()
    {
        
        // The arrival check runs before the tree, so a ReachedGoal raised this frame is visible to
        // nodes in the same Execute call.
        if (!GameManager.Paused())
        {
            if (CurrentlyPathfinding)
            {
                PathToGoal();
            }
            Root.Execute();
            interrupting = false;
        }
        
    }

    /// <summary>
    /// Runs after all Update calls, clearing the per-frame event flags so that a hit, wall contact
    /// or arrival counts only once.
    /// </summary>
    private void LateUpdate()
    {
        WasHit = false;
        hitWall = false;
        ReachedGoal = false;
    }

    /// <summary>
    /// Only detects arrival, within 0.5 units of the end of the agent's current path; it sets no
    /// destination itself.
    /// </summary>
    public void PathToGoal()
    {

        if (GetComponent<NavMeshAgent>() == null)
        {
            Debug.LogWarning("Trying to pathfind with no nav mesh agent attached to " + gameObject.name);
            return;
        }
        // NavMeshAgent.remainingDistance can read 0 before a path is computed, so arrival is only
        // checked once the path is no longer pending.
        if (!GetComponent<NavMeshAgent>().pathPending && GetComponent<NavMeshAgent>().remainingDistance < 0.5f)
        {


            Debug.Log("REACHED GOAL!");
            CurrentlyPathfinding = false;
            ReachedGoal = true;
        }




    }



    /// <summary>
    /// Hook for subclasses to attach their nodes under the root. Start calls it once, after target
    /// is assigned, and the base adds no children.
    /// </summary>
    public virtual void BuildBehaviorTree(Routine root)
    {
        
    }



















    /*
     * 
     * Find cover 
     * 
     * 
    */
    void findCover()
    {
        // Samples a grid of spots 12.8 units to either side on x and y, spaced 1.6 apart, and runs
        // the location sight test on each; each Vector2 spot widens to a Vector3 with z = 0.
        for (float i = gameObject.transform.position.x - searchArea.x;
            i < gameObject.transform.position.x + searchArea.x;
            i += 1.6f)
        {

            for (float j = gameObject.transform.position.y - searchArea.y;
            j < gameObject.transform.position.y + searchArea.y;
                j += 1.6f)
            {
                Vector2 spot = new Vector2(i, j); 
                if (!checkLineOfSight(spot))
                {

                }
            }
        }
    }

    /// <summary>
    /// With a TriggerBehavior assigned, the enemy enters TRIGGERING; without one, it goes straight
    /// to TRIGGERED.
    /// </summary>
    public void TriggerActivate()
    {
        if (TriggerBehavior != null)
        {
            State = TriggerState.TRIGGERING;

        }
        else
        {
            
            State = TriggerState.TRIGGERED;
        }
    }

    void findLineOfSight(Vector2 location)
    {

    }

    void spreadOut()
    {

    }

    void stop()
    {
        // The zero movement is sent as a message, so every component on this object that has a
        // setMovement method receives it.
        gameObject.SendMessage("setMovement", new Vector2(0.0f, 0.0f));
    }

    void flee()
    {

    }

    void shoot() {

    }

    void punch()
    {

    }

    /// <summary>
    /// Casts from the eye point (pivot plus LOSOffset) toward the target's pivot, limited to that
    /// exact distance, so objects behind the target never block. Returns true when nothing in
    /// SightBlockers is hit or the first hit carries a Character. Example: a target 150 units away
    /// with the default 200 range is tested; at 250 it returns false without casting.
    /// </summary>
    public bool checkLineOfSight()
    {

        int mask = 1 << 2;
        mask = ~mask;
        Vector3 direction = target.transform.position - (transform.position + LOSOffset);
        bool hit = false;
        float testAngle = Mathf.Atan2(-direction.y, direction.x);

        if (direction.magnitude < MaxSightDistance ||
            MaxSightDistance < 0.0f)
        {
            RaycastHit test;
            Physics.Raycast(transform.position + LOSOffset, direction, out test, direction.magnitude, SightBlockers);
            if (test.collider != null)
            {
                if (test.collider.gameObject.GetComponent<Character>() != null)
                {

                    Debug.DrawRay(transform.position, direction, Color.green, 1.0f);
                    hit = true;
                }
                else
                {
                    Debug.DrawLine(transform.position, test.point, Color.red, 1.0f);
                }

            }
            else
            {
                Debug.DrawRay(transform.position, direction, Color.green, 1.0f);
                hit = true;
            }
            
        }
        return hit;
        
    }

    /// <summary>
    /// Casts from the pivot toward Location over the full MaxSightDistance against every layer
    /// except 2, Unity's Ignore Raycast layer. Returns true only when the first hit carries a
    /// Character, so a ray that hits nothing gives false.
    /// </summary>
    bool checkLineOfSight(Vector3 Location)
    {
        int mask = 1 << 2;
        mask = ~mask;
        bool hit = false;
        RaycastHit test;
        Physics.Raycast(transform.position, Location - transform.position, out test, MaxSightDistance, mask);
        if (test.collider != null)
        {
            if (test.collider != null)
            {
                if (test.collider.gameObject.GetComponent<Character>() != null)
                {


                    hit = true;
                }

            }
        }
        return hit;
    }

    public void DestroyThis()
    {
        // Destruction is passed by message to whichever components handle it, rather than the
        // object being destroyed here.
        gameObject.SendMessage("Destruction");
    }

    /// <summary>
    /// Considers Characters within 100 units on mask whose direction from here has a dot product
    /// above 0.8 with world +z, roughly within 37 degrees of +z, and keeps the nearest. Example:
    /// candidates 10 and 30 units ahead give the 10-unit one. With no candidate, target is left
    /// unchanged and the result is false.
    /// </summary>
    public bool PickTarget(LayerMask mask)
    {

        Collider[] nearbyObjects = Physics.OverlapSphere(transform.position, 100.0f, mask);
        Transform newTarget = null;
        Transform closestTarget = null;
        float listDistance = 100.0f;
        float checkDistance = 0.0f;
        float dot = 0.0f;
        foreach (Collider search in nearbyObjects)
        {
            dot = Vector3.Dot((search.transform.position - transform.position).normalized, new Vector3(0, 0, 1));
            if (dot > 0.8 && search.gameObject.GetComponent<Character>() != null)
            {    
                if (closestTarget == null)
                {
                    closestTarget = search.transform;
                    listDistance = Vector3.Distance(search.transform.position, transform.position);
                }
                else if (Vector3.Distance(search.transform.position, transform.position) < listDistance)
                {
                    closestTarget = search.transform;
                    listDistance = Vector3.Distance(search.transform.position, transform.position);
                }
            }
        }

        if (closestTarget != null)
        {
            target = closestTarget.gameObject.GetComponent<Character>();
            return true;
        }

        return false;
    }

    float angleToTarget(GameObject target)
    {
        // Y is negated inside Atan2, and callers rebuild the direction with (cos, -sin), which
        // undoes the negation. Example: offset (1, 1) gives -π/4, and cos = 0.707, -sin = 0.707
        // returns (0.707, 0.707). Only x and y are used.
        Vector2 difference = (Vector2)target.transform.position - (Vector2)transform.position;
        return Mathf.Atan2(-difference.y, difference.x);
    }

    /// <summary>
    /// Adds one entry per collider that carries a Character, so a character with several colliders
    /// inside the sphere appears more than once.
    /// </summary>
    public List<Character> GetCharactersInArea(float area, LayerMask layers)
    {
        Collider[] nearbyObjects = Physics.OverlapSphere(transform.position, area, layers);
        List<Character> returnValues = new List<Character>();
        foreach (Collider search in nearbyObjects)
        {
            if (search.gameObject.GetComponent<Character>() != null)
            {
                returnValues.Add(search.gameObject.GetComponent<Character>());
            }
        }
        return returnValues;
    }

    public List<Character> GetCharactersInCone(Vector3 Direction, float angleRange, float distance, LayerMask layers)
    {
        List<Character> checkList = GetCharactersInArea(distance, layers);
        List<Character> returnValues = new List<Character>();
        foreach (Character candidate in checkList)
        {
            Vector3 TargetDirection = candidate.transform.position - transform.position;
            // angleRange is in dot-product units, not degrees. A value of 0.5 keeps candidates
            // within 60 degrees of Direction, 0 admits none because the dot never exceeds 1, and 2
            // or more admits all of them.
            if (Vector3.Dot(Direction.normalized, TargetDirection.normalized) > 1.0f - angleRange)
            {
                returnValues.Add(candidate);
            }
        }
        return returnValues;
    }

    /// <summary>
    /// Only the latest source is kept when several hits land in one frame; WasHit is cleared in
    /// LateUpdate but HitSource persists.
    /// </summary>
    public virtual void TakeDamage(Damager source)
    {
        HitSource = source;
        WasHit = true;
    }

    public virtual void HitWall()
    {
        hitWall = true;
    }
    public void SpawnAtPosition(Transform item)
    {

        // Spawns an unrotated copy at this object's position; the new instance is neither parented
        // nor returned.
        Instantiate(item, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Returns -1 if the way is clear; otherwise the distance to the blocker, or the probe length
    /// where no ground is found.
    /// </summary>
    public float CheckObstacle(Vector3 direction)
    {
        RaycastHit result;
        // The ray length equals direction.magnitude, so direction gives both heading and distance.
        // Example: direction (3, 0, 0) with a wall 1.2 ahead returns 1.2; with no wall and gravity
        // on, it probes the column at x + 3 from y + 5 to y - 5 under the default height.
        if(Physics.Raycast(transform.position, direction, out result, direction.magnitude, MovementBlockers.value))
        {
            return (result.point - transform.position).magnitude;
        }
        // Objects without gravity need no ground, so only the forward ray applies to them.
        if (!character.hasGravity)
        {
            return -1;
        }
        // A vertical probe at the destination, ObstacleCheckHeight above and below. The move is
        // allowed (-1) only when ground in MovementBlockers is found there.
        if (!Physics.Linecast(new Vector3(transform.position.x + direction.x, transform.position.y + ObstacleCheckHeight, transform.position.z + direction.z),
            new Vector3(transform.position.x + direction.x, transform.position.y - ObstacleCheckHeight, transform.position.z + direction.z), MovementBlockers.value))
        {
            
            return direction.magnitude;
        }
        return -1;
        
    }

    /// <summary>
    /// Private, but reachable by name through SendMessage, as is setCombatTarget.
    /// </summary>
    void setCharacter(Character c)
    {
        character = c;
    }

    void setCombatTarget(Character t)
    {
        target = t;
    }

    public virtual void Interrupt()
    {
        
    }

    public virtual void HandleInterrupt()
    {
        
    }
}
