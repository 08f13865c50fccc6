using GILES;
using UnityEngine;

// The loading state and window; MainLoading is set while a whole level loads.
public class LoadingManager : pb_MonoBehaviourSingleton<LoadingManager>
{
    public GameObject window;
    public bool isLoading;
    public bool MainLoading;

    // Ends a load and hides the window; with main the level load ends too.
    public void HideWindow(bool main)
    {
        if (window) window.SetActive(false);
        isLoading = false;
        if (main) MainLoading = false;
    }
}
