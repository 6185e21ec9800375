/*
 * First boss phase. Whenever the spell timer runs out, it picks one action. If the AI is not
 * invulnerable, it pushes the vulnerable state. Otherwise, if the teleport timer is done, it
 * pushes the teleport state. Otherwise, it casts a spell at the threat. The AI faces the threat
 * every update, and the phase hands over to nextStage once health drops to
 * healthPercentToNextStage. threat is the player, set in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using AIBehaviours;

namespace AIBehaviours
{
	public class NicoBehaviour_Stage1 : AIStateBehaviour<StateBasedAI> {

		// Inspector
		public Timer timeBetweenSpells;
		public Timer timeToTP;
		public float healthPercentToNextStage;

		public CharacterState nextStage;
		public CharacterState spellCastState;
		public CharacterState vulnerableState;
		public CharacterState teleportState;

		// members
		protected Combatant threat;

		public NicoBehaviour_Stage1() 
		{ }


		void Start()
		{
			threat = Player.main;
		}

		/* =============================== Unity =============================== */

		protected override void Awake()
		{
			base.Awake();

			timeToTP.initialize();
		}

		public override void OnEnter()
		{
			timeBetweenSpells.startTimer();
		}

		public override void OnUpdate()
		{
			if (AI.PercentHealth <= healthPercentToNextStage)
			{
				// The method does not return after the transition, so the rest of this update
				// still runs.
				AI.Brain.transitionTo(nextStage);
			}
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

		protected void teleport()
		{
			timeBetweenSpells.startTimer();
			// Restarting the teleport timer spaces teleports by at least its duration.
			timeToTP.startTimer();
			AI.Brain.addState(teleportState);
			return;
		}

		protected virtual void shieldsUp()
		{
			timeBetweenSpells.startTimer();
			AI.Brain.addState(vulnerableState);
			return;
		}

		protected void castSpell()
		{
			// The target is sent before the state is pushed, so the state already has it when
			// entered.
			spellCastState.sendInfo<Combatant>(threat);
			AI.Brain.addState(spellCastState);
			timeBetweenSpells.startTimer();
		}
	}
}
