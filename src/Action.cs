/*
 * Adds a countdown Timer to AIComponent: Run stays INPROGRESS until the Timer empties, or
 * indefinitely if its baseValue is not above zero.
 */
using UnityEngine;

public class Action : AIComponent {

    public Meter Timer = new Meter(0);
	public Action () {
	}
	protected override AIResult Run () {
        if(Timer.baseValue > 0) {
            Timer.decrease(Time.deltaTime);
            if(Timer.empty()) {
                return AIResult.SUCCESS;
            }
        }
	    return AIResult.INPROGRESS;
	}
	protected override AIResult End () {
        Timer.setToMax();
		return AIResult.SUCCESS;
	}
}
