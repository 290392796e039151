// Stand-in for iTween, the tweening library the scripts call; not iTween itself. Nothing is
// animated: MoveTo puts the object at its end position, the From forms leave it as it is (their end
// state), and Stop has nothing to stop.
using System.Collections;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, easeInOutExpo, easeOutElastic }

    public enum LoopType { pingPong }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleFrom(GameObject target, Hashtable args) { }

    public static void FadeFrom(GameObject target, Hashtable args) { }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3[] path = args["path"] as Vector3[];
        target.transform.position = path != null ? path[path.Length - 1] : (Vector3)args["position"];
    }

    public static void Stop() { }
}
