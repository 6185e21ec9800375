/*
 * Second boss phase. It uses the same decision loop as Stage1 but has no stage transition. Its
 * shieldsUp pushes the vulnerable state turretCount times, and that count grows as health falls.
 */
using UnityEngine;
using AIBehaviours;

namespace AIBehaviours
{
	public class NicoBehaviour_Stage2 : NicoBehaviour_Stage1
	{
		// Inspector
		public Limits percentHealthCalc;
		public int turretCountMin;
		public int turretCountMax;

		// members
		private int turretCount;

		public NicoBehaviour_Stage2()
		{ }


		/* =============================== Unity =============================== */
		protected override void Awake()
		{
			base.Awake();
		}

		public override void OnEnter()
		{
			base.OnEnter();
		}

		public override void OnUpdate()
		{
			// Cast spell
			if (!timeBetweenSpells.isActive())
			{
				// Check for invulnerability
				if (!AI.IsInvulnerable)
				{
					shieldsUp();
				}
				// Attempt to teleport
				else if (!timeToTP.isActive())
				{
					teleport();
				}
				// Cast spell
				else
				{
					castSpell();
				}

				timeBetweenSpells.startTimer();
			}

			AI.faceTowards(threat.transform.position);
		}

		protected override void shieldsUp()
		{
			timeBetweenSpells.startTimer();
			setTurretCount();
			for (int i = 0; i < turretCount; i++)
			{
				AI.Brain.addState(vulnerableState);
			}
			return;
		}

		private void setTurretCount()
		{
			// percent is 0 at percentHealthCalc.max health and 1 at min. With min 0.2, max 0.6 and
			// health 0.4: 1 - 0.2/0.4 = 0.5.
			float percent =
			1 - (AI.PercentHealth - percentHealthCalc.min) / (percentHealthCalc.max - percentHealthCalc.min);

			// With turret counts 2 to 6 and percent 0.5, Lerp gives 4. Mathf.Lerp clamps percent
			// to 0..1, so health outside the limits yields the end counts.
			turretCount = Mathf.FloorToInt(Mathf.Lerp(turretCountMin, turretCountMax, percent));
			turretCount = Mathf.Clamp(turretCount, turretCountMin, turretCountMax);
		}

	}
}
