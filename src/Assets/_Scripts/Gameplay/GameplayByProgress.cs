/*
 * Empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class GameplayByProgress : MonoBehaviour {

	void Start () {}
	void Update () {}
}
