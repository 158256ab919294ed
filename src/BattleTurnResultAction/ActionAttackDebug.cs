/*
 * An ActionAttack subclass that adds nothing; its constructor is empty.
 */
using UnityEngine;

namespace BattleTurnResultAction
{
	public class ActionAttackDebug : ActionAttack
	{
		public ActionAttackDebug()
		{
		}
	}
}
