/*
 * Roaming map entity that wakes up after StartTimer, then moves on a fixed interval while the
 * player's map cell differs from its own. Next to the player it spawns its object through
 * SpawnManager on the side it enters from and takes the player's cell; farther away it steps one
 * cell at random. Warn is a hook for subclasses in the last second before a move.
 */
using UnityEngine;

[System.Serializable]
public class MapMover {

	public Transform SpawnObject, SpawnEffect;
	public Vector2 Location;
	public float StartTimer;
	public float MoveRate;
	/// <summary>
	/// Static, so every MapMover shares one countdown and each updating mover decrements the same
	/// value.
	/// </summary>
	private static float MoveTimer;
	public int Health;
	public int StunHealth;
	public float StunRecoverSpeed = 2;
	private float WarningTime = 1;

	public MapMover(){
	}

	public MapMover(Vector2 StartLocation){
		Location = StartLocation;
	}

	/// <summary>
	/// The timer counts down only while the player's cell differs from Location and is refilled to
	/// MoveRate whenever they share a cell.
	/// </summary>
	public void Update(){
        if (StartTimer > 0)
        {
            StartTimer -= Time.deltaTime;
            if (StartTimer <= 0)
                BecomeActive();
        }
        else {
            Debug.Log("Mover update");
            if (LevelManager.CurrentMapLocation != Location)
            {
                MoveTimer -= Time.deltaTime;
                if (MoveTimer <= 0)
                {
                    Move();
                    MoveTimer = MoveRate;
                }
                else if (MoveTimer < WarningTime)
                {
                    // Runs every frame in the last WarningTime (1 second) before a move; the base
                    // version does nothing.
                    Warn(MoveTimer);
                }
            }
            else
            {
                MoveTimer = MoveRate;
            }
        }

	}

	public virtual void BecomeActive(){
		MoveTimer = MoveRate;
		MessageEffect.instance.DisplayMessage ("The Monster Has\nBeen Released");
	}

	public float GetTimerPercentage(){
		// Fraction of the interval elapsed: MoveRate 10 with 2.5 left gives 0.75.
		return 1 - (MoveTimer / MoveRate);
	}

	public virtual void Move(){
        Vector2 target = LevelManager.CurrentMapLocation;
		// Within distance 1, for example mover at (0,0) and player at (1,0), it spawns from WEST
		// and takes the player's cell.
		if (Vector2.Distance (Location, LevelManager.CurrentMapLocation) <= 1) {
			if (target.x > Location.x) {
				SpawnManager.instance.Spawn (SpawnObject, SpawnEffect, CARDINALDIRECTIONS.WEST);
			}
			if (target.x < Location.x) {
				SpawnManager.instance.Spawn (SpawnObject, SpawnEffect, CARDINALDIRECTIONS.EAST);
			}
			if (target.y > Location.y) {
				SpawnManager.instance.Spawn (SpawnObject, SpawnEffect, CARDINALDIRECTIONS.NORTH);
			}
			if (target.y < Location.y) {
				SpawnManager.instance.Spawn (SpawnObject, SpawnEffect, CARDINALDIRECTIONS.SOUTH);
			}

            Location = LevelManager.CurrentMapLocation;

		} else {

			// The integer Random.Range excludes 4, so d is 0 to 3 and each direction is equally
			// likely; the step is not steered toward the player.
			int d = Random.Range (0, 4);

			switch (d) {

			case 0:
				Location.x++;
				break;

			case 1:
				Location.x--;
				break;

			case 2:
				Location.y++;
				break;

			case 3:
				Location.y--;
				break;

			}
		}

	}

	public virtual void Warn(float time){
	}

}
