/*
 * Coin mission: the value checked against target is CoinReceived from the session statistics.
 */
using System;

namespace PrireRel.Challenges
{
    [Serializable]
    public class CoinChallenge:BaseChallenge
    {
        protected override int GetCheckValue(SessionStatistics sessionStatistics)
        {
            return sessionStatistics.CoinReceived;
        }
    }
}
