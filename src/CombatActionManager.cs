/*
 * Steers an object in 2D through setMovement messages: toward a target, away from it, or shuffling
 * sideways, each skewed by a random 30 degrees. It also runs raycast sight tests bracketed by
 * ignoreRaycast messages. Character and target are filled only through setCharacter and
 * setCombatTarget, both reachable by SendMessage. The sight methods read target, so it has to be
 * set before they run.
 */
using UnityEngine;

public class CombatActionManager : MonoBehaviour
{
    Character character;
    Character target;

    Vector2 pathfindingGoal;
    int currentWaypoint = 0;

    Vector2 ShuffleDir = new Vector2(0.0f, 0.0f);
    float ShuffleTimer = 0.0f;

    int nextWaypointDistance = 3;
    Vector2 searchArea = new Vector2(12.8f, 12.8f);
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void moveTowards(GameObject target)
    {
        

        //Random angle adjustment makes them move a little funny. Funny is a good thing
        float moveAngle = angleToTarget(target) + (30 * Mathf.PI / 180) * Utilities.RandomSign();
        Vector2 dir = new Vector2(Mathf.Cos(moveAngle), -Mathf.Sin(moveAngle));
        gameObject.SendMessage("setMovement", dir.normalized * 1000);
        
    }

    void moveAway(GameObject target)
    {
        


        // Adding π points directly away from the target before the skew is applied.
        float moveAngle = angleToTarget(target) + Mathf.PI + (30 * Mathf.PI / 180) * Utilities.RandomSign();
        Vector2 dir = new Vector2(Mathf.Cos(moveAngle), -Mathf.Sin(moveAngle));
        gameObject.SendMessage("setMovement", dir.normalized * 1000);
    }

    //Shuffle back and forth
    void shuffle(GameObject target)
    {

        // A new direction, at a right angle to either side of the target plus the 30-degree skew,
        // is chosen only once ShuffleTimer runs out. It is then held for about one second of frame
        // time at speed 100, a tenth of the approach speed.
        if (ShuffleTimer <= 0.0f)
        {
            float moveAngle = angleToTarget(target) + (Mathf.PI / 2.0f) * Utilities.RandomSign() + 
                ((30 * Mathf.PI / 180) * Utilities.RandomSign());
            ShuffleDir = new Vector2(Mathf.Cos(moveAngle), -Mathf.Sin(moveAngle));
            ShuffleTimer = 1.0f;
        }
        else
        {
            ShuffleTimer -= Time.deltaTime;
        }
        gameObject.SendMessage("setMovement", ShuffleDir.normalized * 100);
    }

    void findCover()
    {
        // Walks a grid spaced 1.6 apart over 12.8 units to either side on x and y, testing from
        // each spot whether the target can be seen.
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

    void findLineOfSight(Vector2 location)
    {

    }

    void spreadOut()
    {

    }

    void stop()
    {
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

    public bool checkLineOfSight()
    {

        // The raycast sits between the ignoreRaycast and stopIgnoreRaycast messages, and the layer
        // is set to 0 before the second one. The ray has no length limit and passes only if its
        // first hit carries a Character.
        gameObject.SendMessage("ignoreRaycast");
        int mask = 1 << 2;
        mask = ~mask;
        bool hit = false;
        Vector2 difference = (Vector2)target.transform.position - (Vector2)transform.position;
        float angle = Mathf.Atan2(-difference.y, difference.x);
        RaycastHit2D test = Physics2D.Raycast(transform.position, target.transform.position - transform.position);
        if (test.collider != null)
        {
            if(test.collider.gameObject.GetComponent<Character>() != null)
            {
                hit = true;
            }
        }
        gameObject.layer = 0;
        gameObject.SendMessage("stopIgnoreRaycast");
        return hit;
    }

    bool checkLineOfSight(Vector2 Location)
    {
        gameObject.SendMessage("ignoreRaycast");
        bool hit = false;
        // Casts from Location toward the target rather than from this object.
        RaycastHit2D test = Physics2D.Raycast(Location, (Vector2)target.transform.position - Location);
        if (test.collider != null)
        {
            if (test.collider.gameObject.GetComponent<Character>() != null)
            {
                hit = true;
            }
        }
        gameObject.layer = 0;
        gameObject.SendMessage("stopIgnoreRaycast");
        return hit;
    }

    float angleToTarget(GameObject target)
    {
        Vector2 difference = (Vector2)target.transform.position - (Vector2)transform.position;
        return Mathf.Atan2(-difference.y, difference.x);
    }

    void setCharacter(Character c)
    {
        character = c;
    }

    void setCombatTarget(Character t)
    {
        target = t;
    }




    public void setPathfinderGoal(Vector2 goal)
    {
    }
}
