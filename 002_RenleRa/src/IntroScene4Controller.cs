/*
 * Holds the cutscene's sound sources and exposes parameterless handlers, each playing one of them;
 * the jail-landing handler also starts the dust particles. None of the sources is null-checked, so
 * each must be assigned before its handler runs.
 */
using UnityEngine;

public class IntroScene4Controller : MonoBehaviour
{
	public ParticleSystem jailLandDust;

	public AudioSource audioFriends;
	public AudioSource audioEnemyWarp1;
	public AudioSource audioEnemyWarp2;
	public AudioSource audioEnemyWarp3;
	public AudioSource audioJailWarp;
	public AudioSource audioJailLand;
	public AudioSource audioEnemiesFly;
	public AudioSource audioArmy;

	void MecanimEventPlayAudioFriends()
	{
		audioFriends.Play();
	}

	void MecanimEventPlayAudioEnemyWarp1()
	{
		audioEnemyWarp1.Play();
	}

	void MecanimEventPlayAudioEnemyWarp2()
	{
		audioEnemyWarp2.Play();
	}

	void MecanimEventPlayAudioEnemyWarp3()
	{
		audioEnemyWarp3.Play();
	}

	void MecanimEventPlayAudioJailWarp()
	{
		audioJailWarp.Play();
	}

	void MecanimEventPlayAudioJailLand()
	{
		audioJailLand.Play();
		jailLandDust.Play();
	}

	void MecanimEventPlayAudioEnemiesFly()
	{
		audioEnemiesFly.Play();
	}

	void MecanimEventPlayAudioArmy()
	{
		audioArmy.Play();
	}
}
