/*
 * Plays a sound from one of four pools, chosen by the size of each positive damage event from the
 * same object's HealthAndDamageNew while enabled.
 */
using UnityEngine;

public class ShipDamageAudioHandler : MonoBehaviour {
	
	public AudioPool miniDamagePool;
	public AudioPool smallDamagePool;
	public AudioPool mediumDamagePool;
	public AudioPool largeDamagePool;

	void OnEnable() {
		GetComponent<HealthAndDamageNew>().DamageEvent += damageEventHandler;
	}
	
	void OnDisable() {
		GetComponent<HealthAndDamageNew>().DamageEvent -= damageEventHandler;
	}
	
	void damageEventHandler(GameObject sender, DamageEventArgs eventArgs) {
		if (eventArgs.damage <= 0f)
			return;
		
		AudioPool audioPool = null;
		// Each bound is inclusive, and anything above the medium limit uses the large pool.
		if (eventArgs.damage <= HealthAndDamageNew.DamageAmountMini)
			audioPool = miniDamagePool;
		else if (eventArgs.damage <= HealthAndDamageNew.DamageAmountSmall)
			audioPool = smallDamagePool;
		else if (eventArgs.damage <= HealthAndDamageNew.DamageAmountMedium)
			audioPool = mediumDamagePool;
		else
			audioPool = largeDamagePool;

		audioPool.Play();
	}
}
