/*
 * Tracks whether one ring is held. When a collider whose name contains "seeger", but not
 * "seeger_plier", enters the trigger, its throwable parent is dropped and destroyed and the ring
 * object is shown. Trigger then uses up the ring, hides it and reports whether there was one. The
 * first instance becomes the static instance, and later ones remove their own component.
 */
using UnityEngine;

public class SeegerHelper : MonoBehaviour
{
    public static SeegerHelper instance;
    public bool HasRing;
    public GameObject seegerRing;

    private void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public bool Trigger()
    {
        if (HasRing)
        {
            HasRing = false;
            // The ?. operator skips Unity's destroyed-object check, so it only guards against a
            // truly null reference.
            seegerRing?.SetActive(false);
            return true;
        }

        return false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // While a ring is held, further rings that touch the trigger are ignored.
        if (HasRing) return;
        try
        {
            if (other.name.Contains("seeger") && !other.name.Contains("seeger_plier"))
            {
                var throwable = other.gameObject.GetComponentInParent<ThrowableCanDisable>();
                   
               
                if (throwable)
                {
                    // The object is force-dropped before it is destroyed, and the ring counts as
                    // held only when a throwable parent was found.
                    throwable.ForceDrop();
                   
                       
                    Destroy(throwable.gameObject);
                    HasRing = true;
                    seegerRing?.SetActive(true);
                }
            }
        }
        catch (System.Exception)
        {
        }
    }
}
