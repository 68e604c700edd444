/*
 * Turns trigger contacts on the chain tip into events: one for objects tagged ShipHitSphere and
 * one for objects tagged Shield. ChainBulletController subscribes to both.
 */
using System;
using UnityEngine;

public class ChainBulletTipController : MonoBehaviour
{
	#region Events
	
	public event Action ChainBulletTipHitShipEvent;
	public event Action ChainBulletTipHitShieldEvent;
	
	#endregion
	#region Event Handlers
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("ShipHitSphere"))
		{
			if (ChainBulletTipHitShipEvent != null)
			{
				ChainBulletTipHitShipEvent();
			}
		}
		else if (other.CompareTag("Shield"))
		{
			if (ChainBulletTipHitShieldEvent != null)
			{
				ChainBulletTipHitShieldEvent();
			}
		}
	}
	
	#endregion
}
