/*
 * A primary objective met once the enemies manager's running count reaches zero; it joins the
 * objectives manager only when Register is called. Its time limit is set to zero after base setup.
 */
using UnityEngine;

namespace ValvoVia
{
	public class EliminationObjective : Objective
	{
		#region Methods
		
		protected override void Awake()
		{
			base.Awake();
			
			timeLimit = 0;
		}
		
		public void Register()
		{
			Singleton<ObjectivesManager>.Instance.RegisterPrimaryObjective(this);
		}

		public override bool IsObjectiveMet()
		{
			bool objectiveMet = true;
			
			// See if enemies still need to be killed
			if(Singleton<EnemiesManager>.Instance.GetEnemiesCount() > 0)
			{
				objectiveMet = false;
			}
		
			return objectiveMet;
		}
		
		#endregion
	}
}
