/*
 * Holds the player car prefabs and looks them up by id, falling back to the first prefab with a
 * warning when no id matches.
 */
using UnityEngine;

public class PlayerCarsContentStorage : PrefabSingleton<PlayerCarsContentStorage>
{
    public PlayerCar[] playerCarPrefabs;

    public PlayerCar GetFirstPlayerCarPrefab()
    {
        return playerCarPrefabs[0];
    }

    public PlayerCar GetPlayerCarPrefab(string id)
    {
        for (int i = 0; i < playerCarPrefabs.Length; i++)
        {
            PlayerCar car = playerCarPrefabs[i];
            if (car.Id == id)
            {
                return car;
            }
        }
        Debug.LogWarning("Uncorrect Player Car id: " + id);

        return GetFirstPlayerCarPrefab();
    }

    public void CalculateUnlockedPlayerCarsNum(out int unlocked, out int total )
    {
        // Starts at one for the default car and adds one for each prefab the account marks as
        // purchased; total is the prefab count.
        int unlockedCount = 1;//0 is default car
        for (int i = 0; i < playerCarPrefabs.Length; i++)
        {
            PlayerCar car = playerCarPrefabs[i];
            bool isPurchased = PrireRel.Account.PlayerAccount.GetOrCreateInstance.GetIsCarPurchased(car).Value;
            if (isPurchased)
            {
                unlockedCount++;
            }
        }

        unlocked = unlockedCount;
        total = playerCarPrefabs.Length;
    }
}
