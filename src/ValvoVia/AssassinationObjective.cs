/*
 * A primary objective that counts as met only once the linked killable's current hit points are
 * zero or below; it joins the objectives manager only when Register is called. The time limit is
 * assigned after base setup has run.
 */
using UnityEngine;

namespace ValvoVia
{
	public class AssassinationObjective : Objective
	{
		#region Fields
		
		public Killable killable;
		
		#endregion
		
		#region Methods
		
		protected override void Awake()
		{
			base.Awake();
			timeLimit = 120;
		}
		
		public void Register()
		{
			Singleton<ObjectivesManager>.Instance.RegisterPrimaryObjective(this);
		}
		
		public override bool IsObjectiveMet()
		{
			bool objectiveMet = true;
			
			// See if boss enemy's hp is 0
			if(killable.CurrentHitPoints > 0)
			{
				objectiveMet = false;
			}
			
			return objectiveMet;
		}
		
		#endregion
	}
}
