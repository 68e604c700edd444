/*
 * Serializable reflection settings: the direction rule, resulting bullet type or prefab,
 * duplicates with particles, and an optional minimum damage for reflected bullets.
 */
using System;
using UnityEngine;

[Serializable]
public class ReflectionProperties {
	public enum ReflectionType {
		AwayFromShip,
		ToShip,
		AwayFromCollider,
		AwayFromCustomObject,
	}

	public bool reflector;
	public ReflectionType reflectionType;
	public BulletController.BulletOrigin reflectedBulletType;
	public Transform customObjectTransform;
	public GameObject customReflectedBullet;
	public int numberOfDuplicates;
	public GameObject duplicationParticlesPrefab;
	public bool changeDamageOnReflection;
	public DamageAmount reflectedBulletMinimumDamageAmount;
	public float reflectedBulletMinimumCustomDamage;
}
