/*
 * Horn mission: it counts HornCount from the session statistics against the target.
 */
using System;

namespace PrireRel.Challenges
{
    [Serializable]
    public class HornChallenge : BaseChallenge
    {
        protected override int GetCheckValue(SessionStatistics sessionStatistics)
        {
            return sessionStatistics.HornCount;
        }
    }
}
