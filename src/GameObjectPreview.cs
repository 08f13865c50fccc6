using System;
using UnityEngine;
using UnityEngine.Events;

// Shows a copy of the asset's meshes under this object; raises OnAssetNull once the asset is gone.
public class GameObjectPreview : MonoBehaviour
{
    public GameObject asset;
    public UnityEvent OnAssetNull = new UnityEvent();
    GameObject view;
    bool fit = true;

    // With fit the copy is scaled so its largest side is one unit.
    public void Initialize(bool fit = true)
    {
        Clear();
        this.fit = fit;
        view = new GameObject("Preview");
        view.transform.SetParent(transform, false);
        var b = new Bounds(asset.transform.position, Vector3.zero);
        foreach (var mf in asset.GetComponentsInChildren<MeshFilter>(true))
        {
            var part = new GameObject(mf.name);
            part.transform.SetParent(view.transform, false);
            part.transform.localPosition = mf.transform.position - asset.transform.position;
            part.transform.localRotation = mf.transform.rotation;
            part.transform.localScale = mf.transform.lossyScale;
            part.AddComponent<MeshFilter>().sharedMesh = mf.sharedMesh;
            var r = mf.GetComponent<Renderer>();
            if (!r) continue;
            part.AddComponent<MeshRenderer>().sharedMaterials = r.sharedMaterials;
            b.Encapsulate(r.bounds);
        }
        float size = Math.Max(b.size.x, Math.Max(b.size.y, b.size.z));
        if (fit && size > 0) view.transform.localScale = Vector3.one * (1 / size);
    }

    public void ReInitialize()
    {
        Initialize(fit);
    }

    void Clear()
    {
        if (view) Destroy(view);
        view = null;
    }

    // A listener may set a new asset, which is then shown.
    void Update()
    {
        if (view == null || asset != null) return;
        Clear();
        OnAssetNull.Invoke();
        if (asset) Initialize(fit);
    }
}
