// Stand-in for the iTween animation library: iTween.MoveTo with an argument Hashtable built by
// iTween.Hash. The move runs on an iTween component added to the moved object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private bool hasX, hasY, hasZ;
    private float toX, toY, toZ;
    private bool isLocal;
    private float time = 1f;
    private string easeType = "easeOutExpo";
    private bool started;
    private bool stopped;
    private float elapsed;
    private Vector3 from;

    /// <summary>Builds the argument table from name/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash needs name/value pairs.");
            return table;
        }
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Moves the object to "x"/"y"/"z" (the axes not given stay where they are) over "time" seconds
    /// (default 1) with "easetype" (default easeOutExpo), in local space when "islocal" is true.
    /// Names are matched ignoring case. A new move on the object replaces one still running.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null) return;
        foreach (iTween old in target.GetComponents<iTween>())
        {
            old.stopped = true;
            Destroy(old);
        }

        iTween tween = target.AddComponent<iTween>();
        object value;
        if (TryGet(args, "x", out value)) { tween.hasX = true; tween.toX = Convert.ToSingle(value); }
        if (TryGet(args, "y", out value)) { tween.hasY = true; tween.toY = Convert.ToSingle(value); }
        if (TryGet(args, "z", out value)) { tween.hasZ = true; tween.toZ = Convert.ToSingle(value); }
        if (TryGet(args, "time", out value)) tween.time = Convert.ToSingle(value);
        if (TryGet(args, "easetype", out value) && value != null) tween.easeType = value.ToString();
        if (TryGet(args, "islocal", out value)) tween.isLocal = Convert.ToBoolean(value);
    }

    private static bool TryGet(Hashtable args, string name, out object value)
    {
        if (args != null)
        {
            foreach (DictionaryEntry entry in args)
            {
                if (string.Equals(entry.Key as string, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = entry.Value;
                    return true;
                }
            }
        }
        value = null;
        return false;
    }

    void Update()
    {
        if (stopped) return;
        if (!started)
        {
            started = true;
            from = isLocal ? transform.localPosition : transform.position;
        }
        elapsed += Time.deltaTime;
        float progress = time <= 0f ? 1f : Math.Min(elapsed / time, 1f);
        float e = Evaluate(easeType, progress);
        Vector3 p = isLocal ? transform.localPosition : transform.position;
        if (hasX) p.x = from.x + (toX - from.x) * e;
        if (hasY) p.y = from.y + (toY - from.y) * e;
        if (hasZ) p.z = from.z + (toZ - from.z) * e;
        if (isLocal) transform.localPosition = p; else transform.position = p;
        if (progress >= 1f)
        {
            stopped = true;
            Destroy(this);
        }
    }

    private static float Evaluate(string ease, float t)
    {
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        // easeOutQuart, the one the game asks for; any other name gets easeOutExpo.
        if (ease.ToLowerInvariant() == "easeoutquart") { float u = 1f - t; return 1f - u * u * u * u; }
        return 1f - (float)Math.Pow(2, -10 * t);
    }
}
