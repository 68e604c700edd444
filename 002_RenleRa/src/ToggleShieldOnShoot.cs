/*
 * Lowers a shield when the shoot command enters its Shoot state, and raises it again after
 * PostShoot ends, optionally after a delay.
 */
using UnityEngine;

public class ToggleShieldOnShoot : MonoBehaviour {
	
	public float waitTimeAfterPostShootBeforeRaisingShield;
	public GameObject toggleableShield;
	private int raiseGeneration;
	
	void OnEnable() {
		GetComponent<ShootCommand>().EnteredShootStateEvent += enteredShootStateEventHandler;
		GetComponent<ShootCommand>().ExitedShootStateEvent += exitedShootStateEventHandler;
	}
	
	void OnDisable() {
		GetComponent<ShootCommand>().EnteredShootStateEvent -= enteredShootStateEventHandler;
		GetComponent<ShootCommand>().ExitedShootStateEvent -= exitedShootStateEventHandler;
	}
	
	void enteredShootStateEventHandler(GameObject shootObject, ShootCommand.ShootState shootState, int? currentBurstIndex, int? totalBurstCount) {
		if(shootState == ShootCommand.ShootState.Shoot) {
			raiseGeneration++;
			toggleableShield.GetComponent<ToggleableShieldController>().LowerShield();
		}
	}
	
	void exitedShootStateEventHandler(GameObject shootObject, ShootCommand.ShootState shootState, int? currentBurstIndex, int? totalBurstCount) {
		if(shootState == ShootCommand.ShootState.PostShoot) {
			// Each Shoot entry increments raiseGeneration, so a delayed raise whose captured value
			// is stale is skipped. Example: PostShoot ends at generation 3 with a 1 s wait, and a
			// new shot at 0.5 s makes the generation 4, so the shield stays down.
			int generation = raiseGeneration;
			System.Action doWork = () => {
				if(generation != raiseGeneration) {
					return;
				}
				toggleableShield.GetComponent<ToggleableShieldController>().RaiseShield();
				
			};
			
			// A zero or negative wait raises the shield at once.
			if(waitTimeAfterPostShootBeforeRaisingShield > 0f) {
				CoroutineTimer coroutineTimer = new CoroutineTimer(waitTimeAfterPostShootBeforeRaisingShield);
				coroutineTimer.Start(this.gameObject, doWork);
			}
			else {
				doWork();
			}
		}
	}
}
