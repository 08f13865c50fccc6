/*
 * Keeps one scene-wide instance that, on every physics step, passes the GameObject in target to
 * each ModelRenderer found at Start. Other code sets target, and renderers receive it on the next
 * FixedUpdate. Start also fetches HackedHand components from two scene objects found by name.
 */
using UnityEngine;
using UnityEngine.UI;
using ViveHandTracking;


/// Gaze Pickup Helper -> Passes the current gaze target on to the hand tracking renderers
public class GazePickupHelper : MonoBehaviour
{
    #region vars
    // set to singleton to make it easily accessible.
    public static GazePickupHelper instance;

    private ThrowableCanDisable lastThrowable;

    public Transform Crosshair;

    public GameObject target = null;

    private ModelRenderer[] htRenderers;


    [SerializeField] private float magnetDistance = .01f;
    #endregion

    #region Mono
    private void Awake()
    {
        // A duplicate destroys only this component, not its GameObject.
        if (!instance)
            instance = this;
        else
            Destroy(this);
    }
    internal HackedHand htLeft;
    internal HackedHand htRight;
    void Start()
    {
        htLeft = GameObject.Find("LeftHandModelMask").GetComponent<HackedHand>();
        htRight = GameObject.Find("RightHandModelMask").GetComponent<HackedHand>();

        // Renderers created after Start are never included.
        htRenderers = FindObjectsOfType<ModelRenderer>();
    }

    void FixedUpdate()
    {
        // A null target is forwarded unchanged.
        UpdateTargets(target);
    }
    #endregion

    #region Outline & Highlights

    private void UpdateTargets(GameObject target)
    {
        if (htRenderers != null)
            foreach (var htr in htRenderers)
                htr?.GazeTargetUpdate(target);
    }
    #endregion

    #region logging
    public bool logHit = false;

    #endregion
}
