/*
 * Prefab-based table of speeds, with one serialized float per SpeedClass member, plus a vertical
 * step value for loot. GetSpeed maps a SpeedClass to its field through a switch, so editing a
 * field on the prefab changes that class's speed without code changes. The default speeds rise
 * from 0 to 40.
 */
using UnityEngine;

public class GameParams : PrefabSingleton<GameParams>
{
    public float _0Speed = 0;
    /// <summary>
    /// Not read by GetSpeed.
    /// </summary>
    public float LootYStep = 0.8f;
    public float _1Speed = 2f;
    public float _2Speed = 3f;
    public float _3Speed = 5;
    public float _4Speed = 8;
    public float _5Speed = 10;
    public float _6Speed = 12;
    public float _7Speed = 15;
    public float _8Speed = 17;
    public float _9Speed = 19;
    public float _10Speed = 20;
    public float _11Speed = 21;
    public float _12Speed = 23;
    public float _13Speed = 25;
    public float _14Speed = 28;
    public float _15Speed = 30;
    public float _16Speed = 32;
    public float _17Speed = 35;
    public float _18Speed = 37;
    public float _19Speed = 39;
    public float _20Speed = 40;
    public float _2_5Speed = 40;


    public float GetSpeed(SpeedClass s)
    {
        // -1 is returned for any SpeedClass value without a case below. Because every default
        // speed is 0 or more, -1 stands apart from the configured speeds.
        float res = -1;
        switch (s)
        {
            case SpeedClass._0:
                res = _0Speed;
                break;
            case SpeedClass._1:
                res = _1Speed;
                break;
            case SpeedClass._2:
                res = _2Speed;
                break;
            case SpeedClass._3:
                res = _3Speed;
                break;
            case SpeedClass._4:
                res = _4Speed;
                break;
            case SpeedClass._5:
                res = _5Speed;
                break;
            case SpeedClass._6:
                res = _6Speed;
                break;
            case SpeedClass._7:
                res = _7Speed;
                break;
            case SpeedClass._8:
                res = _8Speed;
                break;
            case SpeedClass._9:
                res = _9Speed;
                break;
            case SpeedClass._10:
                res = _10Speed;
                break;
            case SpeedClass._11:
                res = _11Speed;
                break;
            case SpeedClass._12:
                res = _12Speed;
                break;
            case SpeedClass._13:
                res = _13Speed;
                break;
            case SpeedClass._14:
                res = _14Speed;
                break;
            case SpeedClass._15:
                res = _15Speed;
                break;
            case SpeedClass._16:
                res = _16Speed;
                break;
            case SpeedClass._17:
                res = _17Speed;
                break;
            case SpeedClass._18:
                res = _18Speed;
                break;
            case SpeedClass._19:
                res = _19Speed;
                break;
            case SpeedClass._20:
                res = _20Speed;
                break;
            // The _2_5 member has its own field, whose default of 40 equals the _20 default.
            case SpeedClass._2_5:
                res = _2_5Speed;
                break;
        }
        return res;
    }
}
