/*
 * Restarts the current level on demand, or after the VR user has been absent for UserTimeout
 * minutes, checked by the polling coroutine started in Start. ReplayLevel clears statistics and
 * step sprites and starts FadeScene. FadeScene makes every renderer under the pb_Scene root
 * transparent over about a hundred frames and then calls FastReplay. FastReplay resets the
 * managers and reloads the last level JSON, and OnReloaded finishes the reset once the load
 * reports done.
 */
using GILES;
using GILES.Interface;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ReplayLogic : pb_MonoBehaviourSingleton<ReplayLogic>
{

    /// <summary>
    /// -1 means no presence has been recorded, and while it holds the timeout cannot fire.
    /// </summary>
    [SerializeField, ReadOnly]
    private float lastInVRTime = -1f;

    [Tooltip("User timeout in minutes")]
    public float UserTimeout = 15f;


    /// <summary>
    /// While false, each poll waits an extra second, so checks run about every two seconds instead
    /// of every second.
    /// </summary>
    public bool StageStarted;


    /// <summary>
    /// Copied from SavedUser in Start and ReplayLevel; when true, each poll resets lastInVRTime,
    /// which keeps the timeout off.
    /// </summary>
    [SerializeField]
    private bool isEditor;

    [Button]
    public void ReplayLevel()
    {

       
        //Fade out scene

        //Find and destroy all last statistics
        var statistics = FindObjectsOfType<StatisticHelper>();
        foreach (var stat in statistics)
        {
            Destroy(stat.gameObject);
        }

        //Find and destroy all tracked steps in the history
        var allboard = FindObjectOfType<FoodPrintManager>().History.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (var board in allboard)
        {
            Destroy (board.gameObject);
        }


        var t = pb_MonoBehaviourSingleton<pb_Scene>.instance.transform;

        // The reload itself is started by FadeScene when the fade ends, not here.
        StartCoroutine(FadeScene(t));

        isEditor = pb_MonoBehaviourSingleton<SavedUser>.instance.isEditor;
        DontDestroyOnLoad(pb_MonoBehaviourSingleton<UserManager>.instance.gameObject);
    }

    bool UserInVR()
    {
        //Pretty random device that is most likely to be tracked in VR
        if(Valve.VR.OpenVR.System == null)
        {
            // Without an OpenVR runtime the user reads as absent and lastInVRTime is never set.
            return false;
        }
        // Index 0 is OpenVR's headset index; only UserInteraction counts as present, so an idle or
        // standby headset reads as absent.
        Valve.VR.EDeviceActivityLevel activityLevel = Valve.VR.OpenVR.System.GetTrackedDeviceActivityLevel(0);
        return activityLevel == Valve.VR.EDeviceActivityLevel.k_EDeviceActivityLevel_UserInteraction;
    }
    void Start()
    {
        isEditor = pb_MonoBehaviourSingleton<SavedUser>.instance.isEditor;
        StartCoroutine(InactivityCheck());
    }

    IEnumerator InactivityCheck()
    {
        while(true)
        {
            if (isEditor)
            {
                //Set the last in VR time to be very very old
                lastInVRTime = -1;
            }

            if (!StageStarted || isEditor)
            {
                //Check once a second
                yield return new WaitForSecondsRealtime(1);     //Or we could just disable this script but then we couldn't start the coroutine at the right time
            }
            // With UserTimeout 15 and presence last seen at Time.time 100, the replay fires on the
            // first absent poll after 1000; lastInVRTime is reset first so it fires only once.
            if (UserInVR())
            {
                lastInVRTime = Time.time;
            }
            else if (lastInVRTime != -1 && lastInVRTime < Time.time - UserTimeout * 60)
            {
                //User timed out!
                lastInVRTime = -1;
                ReplayLevel();
            }
            yield return new WaitForSecondsRealtime(1);
        }
    }

    private IEnumerator FadeScene(Transform scene)
    {
        float alpha = 1;
        // alpha drops by 0.01 per frame from 1, so the loop runs about a hundred frames before
        // alpha goes below zero.
        while (alpha >= 0)
        {
            Renderer[] children = scene.GetComponentsInChildren<Renderer>();
            foreach (var child in children)
            {
                changeMaterialModeToFadeMode(child);
                int matIndex = 0;
                foreach (var mat in child.materials)
                {
                    Color newColor = mat.color;
                    newColor.a = alpha;
                    child.materials[matIndex ].color = newColor;
                    matIndex++;
                }
            };
            yield return new WaitForEndOfFrame();
            alpha -= 0.01f;
        }
        FastReplay();
        yield return null;
    }

    //Call original reload function
    internal void FastReplay()
    {
        // Managers are cleared before the load so the reloaded level starts without old hashes,
        // actions, panorama, popup or held objects.
        HashingManager.instance.ClearHashTable();

        pb_Hierarchy.instance.RebuildInspector();
        Controller.Instance.ClearAll();
        PanoramaManager.instance.ClearImage();
        VRPopupManager.instance.HidePopup();
        var objects = FindObjectsOfType<HackedHand>();
        foreach (var o in objects)
        {
            o.ForceDrop();
        }
        var replayPOI = GameObject.Find("ReplayPOI");
        if (replayPOI)
        {
            replayPOI.SetActive(false);
        }


        pb_MonoBehaviourSingleton<pb_Scene>.instance.currentLevelName
            = LevelEditorOnLoaded.instance.lastLoadedName;
        // Subscribed before LoadLevel so the handler is in place if the load raises onLevelLoaded
        // during the call.
        pb_MonoBehaviourSingleton<pb_Scene>.instance.onLevelLoaded += OnReloaded;
        pb_Scene.LoadLevel(LevelEditorOnLoaded.instance.lastLoadedJson, true);
    }
    private void OnReloaded()
    {
        // Unsubscribing first makes the handler run once per replay, so repeated replays don't
        // stack handlers.
        pb_MonoBehaviourSingleton<pb_Scene>.instance.onLevelLoaded -= OnReloaded;
        var EpilepsyFixer = GameObject.Find("EpilepsyFixer");
        if (EpilepsyFixer != null)
            EpilepsyFixer.SetActive(false);

        var objects = pb_MonoBehaviourSingleton<pb_Scene>.instance.transform.GetComponentsInChildren<ThrowableCanDisable>();
        foreach (var o in objects)
        {
            o.ResetPosition(false);
        }

        pb_MonoBehaviourSingleton<pb_Scene>.instance.ThisIsAReload();
    }

    #region Utility methods

    /// <summary>
    /// Puts every material of the renderer into the Standard shader's Fade mode: source-alpha
    /// blending, no depth writes, the alpha-blend keyword and render queue 3000, so the alpha set
    /// by FadeScene becomes visible.
    /// </summary>
    private void changeMaterialModeToFadeMode (Renderer rd)
    {
        foreach (Material m in rd.materials)
        {
            m.SetFloat("_Mode", 2);
            m.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            m.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            m.SetInt("_ZWrite", 0);
            m.DisableKeyword("_ALPHATEST_ON");
            m.EnableKeyword("_ALPHABLEND_ON");
            m.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            m.renderQueue = 3000;
        }
    }

    #endregion
}
