/*
 * Score mission, also used for unknown types: it measures ScoreReceived from the session
 * statistics.
 */
using System;

namespace PrireRel.Challenges
{
    [Serializable]
    public class DestinationChallenge: BaseChallenge
    {
        protected override int GetCheckValue(SessionStatistics sessionStatistics)
        {
            return sessionStatistics.ScoreReceived;
        }
    }
}
