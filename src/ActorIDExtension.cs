/*
 * Extension methods split an actor array by side: GetPlayers and GetEnemys both filter through
 * GetSide, which keeps only entries whose isValid() is true and whose isPlayer flag matches.
 */
using System.Collections.Generic;

public static class ActorIDExtension
{
	private static ActorID[] GetSide(this ActorID[] actors, bool isPlayer)
	{
		if (actors == null)
		{
			return null;
		}
		List<ActorID> list = new List<ActorID>();
		foreach (ActorID actorID in actors)
		{
			if (actorID.isValid() && actorID.isPlayer == isPlayer)
			{
				list.Add(actorID);
			}
		}
		// Callers get null, not an empty array, when nothing matches, just as for a null input.
		if (list.Count == 0)
		{
			return null;
		}
		return list.ToArray();
	}

	public static ActorID[] GetPlayers(this ActorID[] actors)
	{
		return actors.GetSide(true);
	}

	public static ActorID[] GetEnemys(this ActorID[] actors)
	{
		return actors.GetSide(false);
	}
}
