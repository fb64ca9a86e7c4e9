/*
 * Returns the inspector-set lanes for a 2-, 4- or 6-lane class; any other value logs an error and
 * returns null.
 */
using UnityEngine;

public class LanesManager : PrefabSingleton<LanesManager>
{
	public Lane[] lanes2;
	public Lane[] lanes4;
	public Lane[] lanes6;

	public Lane[] GetLanes(LaneClass laneClass)
	{
		switch (laneClass) {
			case LaneClass._2:
				return lanes2;

			case LaneClass._4:
				return lanes4;

			case LaneClass._6:
				return lanes6;

			default:
				Debug.LogError("Uncorrect lane count " + laneClass);
				return null;
		}
	}
}
