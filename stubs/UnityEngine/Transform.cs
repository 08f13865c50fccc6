// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform): plain scene graph for running the scripts off-engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;
public class Transform : Component, IEnumerable
{
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    internal Transform parentT;
    internal List<Transform> children = new List<Transform>();
    public bool hasChanged { get; set; } = true;

    public virtual Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
    public Quaternion localRotation { get => lr; set { lr = value; hasChanged = true; } }
    public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
    public Vector3 position
    {
        get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
        set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => parentT == null ? lr : parentT.rotation * lr;
        set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }
    public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
    public Vector3 up
    {
        get => rotation * Vector3.up;
        set
        {
            Vector3 c = Vector3.Cross(Vector3.up, value);
            rotation = c.sqrMagnitude > 1e-12f ? Quaternion.AngleAxis(MathF.Acos(Mathf.Clamp(value.normalized.y, -1, 1)) * Mathf.Rad2Deg, c)
                : value.y < 0 ? Quaternion.AngleAxis(180, Vector3.right) : Quaternion.identity;
        }
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 w = localPosition + lr * Vector3.Scale(ls, p);
        return parentT == null ? w : parentT.TransformPoint(w);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (parentT != null) p = parentT.InverseTransformPoint(p);
        return Div(Quaternion.Inverse(lr) * (p - localPosition), ls);
    }
    static float D(float a, float b) => b == 0 ? 0 : a / b;
    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z));

    public Transform parent { get => parentT; set => SetParent(value); }
    public Transform root => parentT == null ? this : parentT.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    public Transform Find(string n)
    {
        Transform t = this;
        foreach (var s in n.Split('/'))
            if ((t = t.children.Find(c => c.name == s)) == null) break;
        return t;
    }

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        for (var t = p; t != null; t = t.parentT) if (ReferenceEquals(t, this)) return;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        bool was = go.activeInHierarchy;
        parentT?.children.Remove(this);
        parentT = p;
        p?.children.Add(this);
        if (worldPositionStays)
        {
            position = wp;
            rotation = wr;
            localScale = p == null ? ws : Div(ws, p.lossyScale);
        }
        hasChanged = true;
        if (was != go.activeInHierarchy) go.Refresh();
    }
    internal virtual void CopyFrom(Transform s)
    {
        lp = s.lp; lr = s.lr; ls = s.ls;
    }
}

/// <summary>
/// Unity's RectTransform has settable anchors and pivot; this stub has neither and keeps both at
/// the centre. The rect is always centred on the origin, and anchoredPosition is measured from the
/// centre of the parent's rect.
/// </summary>
public sealed class RectTransform : Transform
{
    Vector2 ap, sd = new Vector2(100, 100);
    float z;

    public Vector2 anchoredPosition { get => ap; set { ap = value; hasChanged = true; } }
    public Vector2 sizeDelta { get => sd; set { sd = value; hasChanged = true; } }
    public override Vector3 localPosition
    {
        get { Vector2 r = Ref(); return new Vector3(r.x + ap.x, r.y + ap.y, z); }
        set { Vector2 r = Ref(); ap = new Vector2(value.x - r.x, value.y - r.y); z = value.z; hasChanged = true; }
    }
    Vector2 Ref()
    {
        if (!(parentT is RectTransform p)) return Vector2.zero;
        Rect r = p.rect;
        return new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
    }
    public Rect rect => new Rect(-0.5f * sd.x, -0.5f * sd.y, sd.x, sd.y);
    public void GetWorldCorners(Vector3[] corners)
    {
        Rect r = rect;
        corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
        corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
        corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
        corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
    }
    internal override void CopyFrom(Transform s)
    {
        base.CopyFrom(s);
        if (s is RectTransform r) { ap = r.ap; sd = r.sd; z = r.z; }
    }
}
