using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;


/// <summary>
/// Mouse-wheel zoom for scroll content, whose rect is resized every frame to enclose its children.
/// Instance is the last one started.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class ScrollScaler : MonoBehaviour {
    public static ScrollScaler Instance { get; private set; }
    public ScrollRect scrollRect;
    public Scrollbar vertical;
    public Scrollbar horizontal;
    public CanvasGroup window;
    public float maxZoom = 1f;
    public float minZoom = 0.4f;
    public float step = 0.1f;
    public float margin = 1500f;
    private RectTransform rectTransform;
    private Camera mainCamera;
    
    void Start () {
        Instance = this;
        rectTransform = GetComponent<RectTransform>();
     
        // I'm going to store the main camera which is rendering the canvas
        // so that we don't have to call Camera.main every frame.
        mainCamera = Camera.main;
        
    }

    /// <summary>
    /// Only children whose hasChanged is set count, and it is not cleared here. The size is twice
    /// the largest absolute offset plus margin, so a farthest child at (800, -300) with margin 1500
    /// gives 3100 x 2100.
    /// </summary>
    void ResizeRect()
    {
        float sumWidth = 0f;
        float sumHeight = 0f;
        foreach (Transform pannelChild in transform)
        {
            if (pannelChild.hasChanged)
            {
                var childPos = pannelChild.GetComponent<RectTransform>().anchoredPosition;
                if (Mathf.Abs(childPos.x) > sumWidth)
                { sumWidth = Mathf.Abs(childPos.x); }
                if (Mathf.Abs(childPos.y) > sumHeight)
                { sumHeight = Mathf.Abs(childPos.y); }
            }
        }
        sumWidth *= 2;
        sumHeight *= 2;
        sumWidth += margin;
        sumHeight += margin;
        rectTransform.sizeDelta = new Vector2(sumWidth, sumHeight);
    }
    void Update()
    {
        // if the window isn't visible we don't update
        // (we can't use the active flag for this as the window needs
        // to run its start function before it's legal for us to
        // set its active flag)
        if (window.alpha < 0.5f) return;
        // if a dropdown list is open then we don't update
        if (GameObject.Find("Dropdown List")) return;
        // Resizing runs before the pointer checks, so it also happens while the mouse is outside.
        ResizeRect();
        // When the scroll-wheel is moved AND the mouse is pointing inside the window
        // we scale the window by the amount we moved the wheel multiplied by 
        // 0.1. The value is then clamped between 0.4 and a max-value which we've
        // set to 1.0 for this example.
        var mousePos = mainCamera.ScreenToViewportPoint(Input.mousePosition);
        // Outside 0..1 means the mouse is off this camera's view.
        if(mousePos.x <0f || mousePos.x > 1f || mousePos.y < 0f || mousePos.y > 1f) return;
        if (!EventSystem.current.IsPointerOverGameObject())
        {
           
            return;
        }
       
        // Zooms only when this object is among the UI raycast hits under the mouse.
        var list = GetEventSystemRaycastResults();
       
        bool found = false;
        foreach(var item in list)
        {
            if(item.gameObject == gameObject)
            {
                found = true;
                break;
            }
        }
        if (!found) return;
       
            // Each frame with wheel movement gives one step, whatever the wheel amount; clamping
            // happens inside ZoomIn and ZoomOut.
            if (Input.mouseScrollDelta.y > 0 && transform.localScale.x < maxZoom)
            {
                ZoomIn();
            }
           
            if (Input.mouseScrollDelta.y < 0 && transform.localScale.x > minZoom)
            {
                ZoomOut();
            }
          

      

    }

    static List<RaycastResult> GetEventSystemRaycastResults()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current)
        {
            position = Input.mousePosition
        };
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, raycastResults);
        return raycastResults;
    }
    /// <summary>
    /// The point under the mouse is read in normalized rect coordinates before scaling, and the
    /// scroll is then moved to it. The null camera suits a Screen Space Overlay canvas, and no zoom
    /// happens if the point cannot be mapped.
    /// </summary>
    void ZoomOut()
    {
        Vector2 point;

        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, null, out point))
        {
            return;
        }
        Vector2 normalizedPoint = Rect.PointToNormalized(rectTransform.rect, point);
        
        transform.localScale += Vector3.one * -step;

        if (transform.localScale.x < minZoom)
        {
            transform.localScale = Vector3.one * minZoom;
        }
        scrollRect.verticalNormalizedPosition = normalizedPoint.y;
        scrollRect.horizontalNormalizedPosition = normalizedPoint.x;
    }

    void ZoomIn()
    {
        Vector2 point;

        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, null, out point))
        {
            return;
        }

        Vector2 normalizedPoint = Rect.PointToNormalized(rectTransform.rect, point);

        transform.localScale += Vector3.one * step;

        if (transform.localScale.x > maxZoom)
        {
            transform.localScale = Vector3.one * maxZoom;
        }
        scrollRect.verticalNormalizedPosition = normalizedPoint.y;
        scrollRect.horizontalNormalizedPosition = normalizedPoint.x;
    }

    /// <summary>
    /// Eases the view 2% per call toward mousePos, only while the pointer is not over this object.
    /// PointToNormalized clamps the target to 0..1.
    /// </summary>
    public void AutoScroll(Vector2 mousePos)
    {
        
        

        Vector2 point;

        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, mousePos, null, out point))
        {
            return;
        }
        var list = GetEventSystemRaycastResults();
        
        
        foreach (var item in list)
        {
            if (item.gameObject == gameObject)
            {
                
                return;
            }
        }
        Vector2 normalizedPoint = Rect.PointToNormalized(rectTransform.rect, point);
        scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, normalizedPoint.y, 0.02f);
        scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, normalizedPoint.x, 0.02f);
    }

            






}
