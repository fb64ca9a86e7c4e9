// Stand-in for the VHS_Effect camera image effect (draws nothing; only its enabled flag matters).
using UnityEngine;

public class VHS_Effect : MonoBehaviour
{
}
