	/*
	 * A charge command that refuses to start while the chosen armour handler reports vulnerable,
	 * unless canChargeWhenVulnerable is set. isOrionTop picks which handler is checked. Across the
	 * charge, ShieldAIOverride priority is set to standard at Begin, to unpriorityToResume after
	 * the pre-charge, and to lowest at End.
	 */
	using UnityEngine;

	public class ArmouredChargeAtCommand: ChargeAtCommand
	{
		public bool canChargeWhenVulnerable;
		public bool isOrionTop;

		ArmourHandler armourHandler;
		OrionTopArmourHandler orionTopArmourHandler;
		ShieldAIOverride shieldAIOverride;

		void Awake()
		{
			armourHandler = GetComponent<ArmourHandler>();
			orionTopArmourHandler = GetComponent<OrionTopArmourHandler>();
		}

		protected override void Start()
		{
			base.Start();
			
			shieldAIOverride = GetComponent<ShieldAIOverride>();
		}
		
		public override void Begin(GameObject targetObject, BehaviourCommandFinishedDelegate finishedDelegate)
		{
			if ((!isOrionTop && armourHandler.isVulnerable && !canChargeWhenVulnerable)
				|| (isOrionTop && orionTopArmourHandler.isVulnerable && !canChargeWhenVulnerable))
			{
				// base.Begin is skipped on this path, so the target and callback are stored
				// directly; End can then invoke the finished delegate. running stays false.
				this.targetObject = targetObject;
				this.finishedDelegate = finishedDelegate;

				End();
				return;
			}

			base.Begin(targetObject, finishedDelegate);

			if (shieldAIOverride != null)
				shieldAIOverride.priority = (int) AIPriority.standard;
		}

		protected override void preChargeAtDone()
		{
			base.preChargeAtDone();

			if (shieldAIOverride != null)
				shieldAIOverride.priority = (int) AIPriority.unpriorityToResume;
		}

		public override void End()
		{
			if (shieldAIOverride != null)
				shieldAIOverride.priority = (int) AIPriority.lowest;
			
			base.End();
		}
	}
