using UnityEngine;

// The popup shown in the headset.
public class VRPopupManager : MonoBehaviour
{
    public static VRPopupManager instance;
    public GameObject popupWindow;

    void Awake()
    {
        instance = this;
    }

    public void HidePopup()
    {
        popupWindow.SetActive(false);
    }
}
