using UnityEngine;

namespace PrireRel.Road
{
    /// <summary>
    /// Simple road block, no crossroads, no transitions to other traffic classes
    /// </summary>
    public class SimpleRoadBlock : RoadBlock
    {

    }
}
