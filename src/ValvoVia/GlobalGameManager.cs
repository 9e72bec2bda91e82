/*
 * A persistent singleton with no members of its own.
 */
using UnityEngine;

namespace ValvoVia
{
	public class GlobalGameManager : PersistentSingleton<GlobalGameManager> 
	{
	}
}
