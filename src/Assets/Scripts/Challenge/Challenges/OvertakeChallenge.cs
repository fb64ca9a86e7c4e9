/*
 * Overtake mission: it measures CarsOvertaken from the session statistics.
 */
using PrireRel.Challenges;

public class OvertakeChallenge : BaseChallenge
{
    protected override int GetCheckValue(SessionStatistics sessionStatistics)
    {
        return sessionStatistics.CarsOvertaken;
    }
}
