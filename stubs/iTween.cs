// Stand-in for the iTween plug-in: MoveTo along a path (a Catmull-Rom curve through its points) and RotateBy,
// played over frames by an iTween component added to the object, which removes itself at the end.
// Keys read: "path" (moved along in local coordinates: the game always passes "islocal" true), "time",
// "easetype" (linear, easeOutCubic; otherwise iTween's default easeOutExpo), "amount" (RotateBy: turns per axis).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3[] m_points;          // MoveTo: the path with one extra control point at each end
    private Vector3 m_startAngles;       // RotateBy
    private Vector3 m_turn;
    private float m_time;
    private float m_elapsed;
    private string m_ease;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args);
        Vector3[] path = (Vector3[])args["path"];
        Vector3[] points = new Vector3[path.Length + 2];
        Array.Copy(path, 0, points, 1, path.Length);
        points[0] = path[0] + (path[0] - path[1]);
        points[points.Length - 1] = path[path.Length - 1] + (path[path.Length - 1] - path[path.Length - 2]);
        tween.m_points = points;
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args);
        tween.m_startAngles = target.transform.localRotation.eulerAngles;
        tween.m_turn = (Vector3)args["amount"] * 360f;
    }

    // A new tween stops the one the object is running (the game's objects only ever run one kind).
    private static iTween Launch(GameObject target, Hashtable args)
    {
        for (iTween old = target.GetComponent<iTween>(); old != null; old = target.GetComponent<iTween>()) Destroy(old);
        iTween tween = target.AddComponent<iTween>();
        tween.m_time = args["time"] != null ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_ease = args["easetype"] as string ?? "easeOutExpo";
        return tween;
    }

    private void Update()
    {
        m_elapsed += Time.deltaTime;
        float t = m_time > 0f ? Math.Min(m_elapsed / m_time, 1f) : 1f;
        float eased = Ease(t);
        if (m_points != null)
            transform.localPosition = PointOnPath(eased);
        else
            transform.localRotation = Quaternion.Euler(m_startAngles + m_turn * eased);
        if (t >= 1f) Destroy(this);
    }

    private float Ease(float t)
    {
        switch (m_ease)
        {
            case "linear": return t;
            case "easeOutCubic": t -= 1f; return t * t * t + 1f;
            default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
        }
    }

    // Catmull-Rom interpolation over the sections between the path's points.
    private Vector3 PointOnPath(float t)
    {
        int sections = m_points.Length - 3;
        int i = Math.Min((int)(t * sections), sections - 1);
        float u = t * sections - i;
        Vector3 a = m_points[i], b = m_points[i + 1], c = m_points[i + 2], d = m_points[i + 3];
        return 0.5f * ((3f * b - a - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u)
            + (c - a) * u + 2f * b);
    }
}
