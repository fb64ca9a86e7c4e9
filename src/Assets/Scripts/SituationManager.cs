/*
 * Scene singleton holding the serialized list of situation prefabs that the level generator
 * resolves by name. GetInstance caches the first SituationManager found in the scene and throws if
 * there is none. Lookups scan the list in order, skip entries that Unity reports as null with a
 * warning, and return the first match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrireRel.Situation
{

    public class SituationManager : MonoBehaviour
    {
        [SerializeField]
        List<RaceSituation> allSituations;


        static SituationManager Instance;
        public static bool HasInstance { get => Instance != null; }
        public static SituationManager GetInstance
        {
            get
            {
                if (!HasInstance)
                {
                    Instance = FindObjectOfType<SituationManager>();
                }
                if (!HasInstance)
                {
                    Debug.LogError("Mising car in scene!");
                    throw new Exception();
                }
                return Instance;
            }
        }



        /// <summary>
        /// Matches both lane class and object name, so the same name can appear under different
        /// lane classes; the first entry matching both wins, and null comes back when none does.
        /// </summary>
        public RaceSituation FindSituation(string sName, LaneClass LaneCount)
        {
            for (int i = 0; i < allSituations.Count; i++)
            {
                var sit = allSituations[i];
                if (sit == null)
                {
                    Debug.LogWarning("Please refresh situations list! Click the refresh button");
                }
                else if (sit.LaneCount == LaneCount)
                {
                    if (sit.name == sName)
                    {
                        return sit; // found it
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first entry of the lane class in list order, or null.
        /// </summary>
        internal RaceSituation GetFirstSituation(LaneClass laneClass)
        {
            for (int i = 0; i < allSituations.Count; i++)
            {
                var sit = allSituations[i];
                if (sit == null)
                {
                    Debug.LogWarning("Please refresh situations list! Click the refresh button");
                }
                else if (sit.LaneCount == laneClass)
                {
                    return sit; 
                }
            }
            return null;
        }

        public bool HasSituationWithName(string sName, LaneClass LaneCount)
        {
            return !object.Equals(FindSituation(sName, LaneCount), null);
        }

        public void RefreshSituationsArray()
        {
            // Unity's == treats destroyed or missing objects as null, so this also drops entries
            // whose assets were removed.
            allSituations.RemoveAll(x => x == null);
        }

        private void CheckSituationIntegrity()
        {
        }

        /// <summary>
        /// Adds the situation only if it is absent, so saving it twice leaves one entry.
        /// </summary>
        public void SaveSituation(RaceSituation situation)
        {
            if (!allSituations.Contains(situation))
            {
                allSituations.Add(situation);
            }
        }
    }


}
