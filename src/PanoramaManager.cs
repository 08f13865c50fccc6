using UnityEngine;

// Shows a 360 image on the panorama sphere around the user.
public class PanoramaManager : MonoBehaviour
{
    public static PanoramaManager instance;
    public Renderer sphere;

    void Awake()
    {
        instance = this;
    }

    public void ClearImage()
    {
        sphere.material.mainTexture = null;
        sphere.gameObject.SetActive(false);
    }
}
