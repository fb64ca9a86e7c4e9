/*
 * Segmentators are hooks that RaceSituation calls on its children before and after running
 * spawners. SituationSegment shows itself when a percent draw falls below SpawnChance and
 * reactivates after the spawn. SituationExclusiveSegmentator shows exactly one of its Segments.
 */
using UnityEngine;

namespace PrireRel.Situation
{
    public class SituationSegment : BaseSituationSegmentator
    {
        public int SpawnChance;
        public override void OnSpawnPerformed()
        {
            gameObject.SetActive(true);
        }

        public override void PrepareToSpawn()
        {
            var rnd = UnitySingleton<WorldManager>.GetInstance.GetNextPseudorandomInt(100);

            bool shouldSpawn = false;
            // With SpawnChance 30, draws below 30 show the segment, and 0 always hides it.
            if (rnd < SpawnChance)
            {
                shouldSpawn = true;
            }

            gameObject.SetActive(shouldSpawn);
        }
    }

    public abstract class BaseSituationSegmentator : MonoBehaviour
    {
        public abstract void PrepareToSpawn();
        public abstract void OnSpawnPerformed();
    }

    public class SituationExclusiveSegmentator : BaseSituationSegmentator
    {
        public GameObject[] Segments;
        public override void OnSpawnPerformed()
        {
        }
        public override void PrepareToSpawn()
        {
            for (int i = 0; i < Segments.Length; i++)
            {
                var seg = Segments[i];
                seg.gameObject.SetActive(false);
            }
            // The draw is used directly as an index, so Segments must not be empty.
            var randomIndex = UnitySingleton<WorldManager>.GetInstance.GetNextPseudorandomInt(Segments.Length);
            var chosenSeg = Segments[randomIndex];
            chosenSeg.SetActive(true);

        }
    }

}
