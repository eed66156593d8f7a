using UnityEngine;

public class PersonalTimer  {
	private float timerDuration;
	private float timer;

	public PersonalTimer(float rate) {
		timerDuration = rate;
		timer = 0;
	}

	// Tell the timer to move down once
	// speed is for slow or fast movement
	// 1 is normal
	public bool upTimer(float speed) {
		// Uses the fixed step, so it is meant to be called from FixedUpdate. A speed of 2 runs
		// down twice as fast; 0 never fires after the first call.
		timer -= Time.fixedDeltaTime*speed;
		// Starts at 0, so the first call fires at once; after that it fires once per
		// timerDuration.
		if (timer <= 0) {
			timer = timerDuration;
			return true;
		}
		return false;
	}
}
