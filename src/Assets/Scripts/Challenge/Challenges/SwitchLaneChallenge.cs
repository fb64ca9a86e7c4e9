/*
 * Challenge whose progress is the session's lane-switch count, read from the session statistics.
 */
using System;

namespace PrireRel.Challenges
{
    [Serializable]
    public class SwitchLaneChallenge : BaseChallenge
    {
        protected override int GetCheckValue(SessionStatistics sessionStatistics)
        {
            return sessionStatistics.SwitchLaneCount;
        }
    }
}
