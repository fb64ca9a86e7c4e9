/*
 * Road block that reports a crossroad; everything else comes from RoadBlock.
 */
using UnityEngine;

namespace PrireRel.Road
{
	public class CrossroadRoadBlock : RoadBlock
	{
		public override bool HasCrossroad { get { return true; } }
	}
}
