/*
 * Prefab-based holder of spawnable prefabs and road zones for other code to reference. GetRoadZone
 * scans allRoadZones in order and returns the first zone with a matching id. When none matches, it
 * logs a warning and returns null, so callers have to handle null.
 */
using UnityEngine;
using PrireRel.Road;
using PrireRel.Loot;

public class ContentStorage : PrefabSingleton<ContentStorage>
{
    public Nitro nitroPrefab;
    public GameObject nitroPerkVisuals;
    public Oil oilPrefab;
    public MagnetLoot magnetPrefab;
    public BenzinTank benzinPrefab;
    public Coin coinPrefab;
    public Letter letterPrefab;
    public PoisonItem poisonPrefab;
    public Car[] obstacleCars;
    public CrossroadCar[] crossroadCars;
    [SerializeField]
    public RoadZoneStorage roadZoneStorage;
    public RoadZone defaultRoadZone { get { return roadZoneStorage.defaultRoadZone; } }

    internal RoadZone GetRoadZone(string id)
    {
        for (int i = 0; i < roadZoneStorage.allRoadZones.Length; i++)
        {
            RoadZone road = roadZoneStorage.allRoadZones[i];
            if (road.id == id)
            {
                return road;
            }
        }
        Debug.LogWarning("Not found road zone with id == " + id);
        return null;
    }
}

/// <summary>
/// Serializable so its fields appear and are saved inside ContentStorage. defaultRoadZone backs the
/// defaultRoadZone property, and allRoadZones is the array GetRoadZone searches.
/// </summary>
[System.Serializable]
public class RoadZoneStorage
{
    public RoadZone defaultRoadZone;
    public RoadZone[] allRoadZones;
    public RoadZone city;
    public RoadZone river;
    public RoadZone desert;
    public RoadZone promzone;
    public RoadZone forest;
    public RoadZone town;
    public RoadZone winter;
}
