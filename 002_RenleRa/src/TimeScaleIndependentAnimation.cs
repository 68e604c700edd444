/*
 * Plays legacy Animation states by hand, advancing each state's normalizedTime from the base
 * class's pausable unscaled deltaTime instead of scaled game time. Play resets elapsed time and
 * enables the state at full weight. Update then advances the state and, at its end, either
 * restarts a looping state or calls the completion handler.
 */
using UnityEngine;

public class TimeScaleIndependentAnimation : TimeScaleIndependentUpdate {
    public bool playOnStart = false;
    public string playOnStartStateName;
        
    private AnimationState currentState;
    private System.Action currentCompletionHandler;

    private float elapsedTime;
    private bool playing;

	// Use this for initialization
	void Start () {
	    if (playOnStart)
	        Play(playOnStartStateName);
	}

    protected override void Update() {
        base.Update();

	    if (playing) {
	        elapsedTime += deltaTime;
            // A 2 s state at 1 s elapsed sits at 0.5.
            currentState.normalizedTime = elapsedTime / currentState.length;
	        if (elapsedTime >= currentState.length) {
	            playing = false;
	            // Restarting through Play clears the handler, so a looping state never calls it.
	            if (currentState.wrapMode == WrapMode.Loop)
	                Play(currentState.name);
	            else if (currentCompletionHandler != null)
	                currentCompletionHandler();
	        }
	    }

    }

    public void Play(string stateName, System.Action completionHandler = null) {
        elapsedTime = 0;
        currentState = GetComponent<Animation>()[stateName];
        currentState.normalizedTime = 0;
        currentState.enabled = true;
        currentState.weight = 1;
        currentCompletionHandler = completionHandler;
        playing = true;
    }
}
