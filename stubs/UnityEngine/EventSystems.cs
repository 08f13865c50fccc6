// Stand-in for the Unity engine (UnityEngine.EventSystems): UI raycasts at a screen point and pointer enter/exit for the host.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Hits come from testing every enabled raycast-target Graphic under an enabled Canvas against
    /// its rect. They are ordered by hierarchy, with later siblings and deeper children first,
    /// instead of by Unity's raycasters and canvas sort order. Pointer enter and exit are sent only
    /// when the host calls HostPointerFrame.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour { }
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem cur;
        static GameObject hovered;

        public static EventSystem current
        {
            get
            {
                if (cur == null) cur = FindObjectOfType<EventSystem>();
                // Unlike Unity, where current stays null when the scene has no EventSystem, here
                // one is found or created on demand.
                if (cur == null) cur = new GameObject("EventSystem").AddComponent<EventSystem>();
                return cur;
            }
            set => cur = value;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (Graphic g in Hits(eventData.position))
                raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
        }

        public bool IsPointerOverGameObject() => Hits(Input.mousePosition).Count > 0;

        static List<Graphic> Hits(Vector2 p)
        {
            var hits = new List<(Graphic g, List<int> k)>();
            List<Transform> roots = null;
            foreach (Graphic g in FindObjectsOfType<Graphic>())
            {
                if (!g.enabled || !g.raycastTarget || g.rectTransform == null || !RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, p)) continue;
                if (roots == null)
                {
                    roots = new List<Transform>();
                    foreach (Transform t in FindObjectsOfType<Transform>()) if (t.parent == null) roots.Add(t);
                }
                List<int> k = Key(g.transform, roots);
                if (k != null) hits.Add((g, k));
            }
            hits.Sort((a, b) => Compare(b.k, a.k));
            return hits.ConvertAll(h => h.g);
        }

        static List<int> Key(Transform t, List<Transform> roots)
        {
            var k = new List<int>();
            bool inCanvas = false;
            for (; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null) { if (!c.enabled) return null; inCanvas = true; }
                CanvasGroup cg = t.GetComponent<CanvasGroup>();
                if (cg != null && cg.enabled && (!cg.blocksRaycasts || cg.alpha <= 0)) return null;
                Transform p = t.parent;
                int i = 0;
                if (p == null) i = roots.IndexOf(t);
                else while (p.GetChild(i) != t) i++;
                k.Insert(0, i);
            }
            return inCanvas ? k : null;
        }

        static int Compare(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }

        static List<GameObject> Chain(GameObject g)
        {
            var l = new List<GameObject>();
            for (Transform t = g != null ? g.transform : null; t != null; t = t.parent) l.Add(t.gameObject);
            return l;
        }

        static void Send<T>(GameObject g, Action<T> f) where T : class
        {
            foreach (Component c in g.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.enabled)) f(h);
        }

        internal static void HostPointerFrame()
        {
            Vector2 pos = Input.mousePosition;
            List<Graphic> h = Hits(pos);
            GameObject now = h.Count > 0 ? h[0].gameObject : null;
            if (now == hovered) return;
            var data = new PointerEventData(cur) { position = pos };
            List<GameObject> was = Chain(hovered), next = Chain(now);
            hovered = now;
            foreach (GameObject g in was) if (!next.Contains(g) && g != null) Send<IPointerExitHandler>(g, x => x.OnPointerExit(data));
            foreach (GameObject g in next) if (!was.Contains(g) && g != null) Send<IPointerEnterHandler>(g, x => x.OnPointerEnter(data));
        }

        internal static void HostReset() { cur = null; hovered = null; Gizmos.Clear(); }
    }
}
