/*
 * Road block whose spawn offset and length come from the inspector, with length defaulting to
 * ROAD_LENGTH. It reports a destroy multiplier of 1 and is resizable.
 */
using UnityEngine;

namespace PrireRel.Road
{
	public class ResizableRoadBlock : RoadBlock
	{
	    public float RoadBlockSpawnOffset = 0;
		public float RoadBlockSize = ROAD_LENGTH;
	    public override float SpawnOffset
	    {
	        get { return RoadBlockSpawnOffset; }
	    }

		public override float RoadLength { get { return RoadBlockSize; } }
		public override float DestroyOffsetMultip { get { return 1; } }
		public override bool IsResizable { get { return true; } }
	}
}
