// Stand-in for the iTween tweening library (no tween: MoveTo places the object at once).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    // Pairs of key and value into a table.
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Sets the position ("position", a Vector3) at once: the local position when "islocal" is true.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || !args.ContainsKey("position"))
        {
            return;
        }
        var position = (Vector3)args["position"];
        if (args.ContainsKey("islocal") && (bool)args["islocal"])
        {
            target.transform.localPosition = position;
        }
        else
        {
            target.transform.position = position;
        }
    }
}
