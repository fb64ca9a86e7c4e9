using UnityEngine;

/// <summary>
/// Enables and disables decorations depending on deactivateChance
/// Change scale from minScale to maxScale
/// Changes Y position around yPosRandomizer
/// </summary>
public class DoodadRandomizer : MonoBehaviour
{
    public int deactivateChance = 100;
    public float xPosRandomizer = 1;
    public float yPosRandomizer = 1;
    public float minScale = 1;
    public float maxScale = 1;

    void OnEnable()
    {
        // rand is 0..99. So deactivateChance 100 always hides the object, 0 never does, and 30
        // hides it 30% of the time.
        int rand = UnityEngine.Random.Range(0, 100);

        //make my object invisible
        if (rand < deactivateChance)
        {
            gameObject.SetActive(false);
        }
        else
        {
            //change position
            Vector3 pos = transform.position;
            // Offsets are added to the current position, so each re-enable moves the object again.
            pos.x = transform.position.x + UnityEngine.Random.Range(-xPosRandomizer, xPosRandomizer);
            pos.y = transform.position.y + UnityEngine.Random.Range(-yPosRandomizer, yPosRandomizer);
            pos.z = transform.position.z;
            transform.position = pos;

            //change size
            Vector3 scale = transform.localScale;
            float myRand = UnityEngine.Random.Range(minScale, maxScale);
            // Multiplies the existing scale, so repeated enables compound it: 1.2 twice gives
            // 1.44.
            scale *= myRand;
            transform.localScale = scale;
        }
    }
}
