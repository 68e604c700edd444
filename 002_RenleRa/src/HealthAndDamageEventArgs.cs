/*
 * Event argument types for HealthAndDamageNew events: a base with the other object involved and an
 * optional forwarding object, plus subclasses for a damage amount, an impact with force,
 * direction, optional velocity reset and force mode, and status effects, which carry nothing.
 */
using System;
using UnityEngine;

public class HealthAndDamageEventArgs: EventArgs {
	public GameObject other;
	public GameObject forwardingOther;
	
	public HealthAndDamageEventArgs(GameObject other = null, GameObject forwardingOther = null) {
		this.other = other;
		this.forwardingOther = forwardingOther;
	}
}

public class DamageEventArgs: HealthAndDamageEventArgs {
	public float damage;

	public DamageEventArgs(float damage, GameObject other = null, GameObject forwardingOther = null): base(other, forwardingOther) {
		this.damage = damage;
	}
}

public class ImpactEventArgs: HealthAndDamageEventArgs {
	public float impactForce;
	public Vector3 direction;
	public bool zeroVelocityBeforeApplyingForce;
	public ForceMode forceMode;

	/// <summary>
	/// Callers that omit forceMode get Impulse, an instant push scaled by mass.
	/// </summary>
	public ImpactEventArgs(float impactForce, Vector3 direction, bool zeroVelocityBeforeApplyingForce = false, GameObject other = null, GameObject forwardingOther = null, ForceMode forceMode = ForceMode.Impulse): base(other, forwardingOther) {
		this.impactForce = impactForce;
		this.direction = direction;
		this.zeroVelocityBeforeApplyingForce = zeroVelocityBeforeApplyingForce;
		this.forceMode = forceMode;
	}
}

public class StatusEffectEventArgs: HealthAndDamageEventArgs {
	/// <summary>
	/// Status effects always report null for both objects.
	/// </summary>
	public StatusEffectEventArgs(): base(null, null) {
	}
}
