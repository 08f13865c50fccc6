/*
 * Shows a live picture of part of the application's own window in a RawImage. Each refresh finds
 * the window by class and title, crops its screen rectangle to the area covered by StageManager's
 * RectTransform, and copies those desktop pixels with GDI BitBlt. The bitmap is then PNG-encoded
 * into a new texture. Update keeps an average frame rate over recent frames, which ScreenRefresher
 * uses to shorten the wait between captures while the rate stays at 40 or above and lengthen it
 * back toward one second below that. The capture relies on Windows APIs through System.Drawing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;
using NaughtyAttributes;

public class ScreneCapture : MonoBehaviour {

    public RawImage rawImage;
    public GameObject StageManager;
    /// <summary>
    /// Pixel offsets from each window edge to the StageManager area, recomputed on every
    /// CaptureWindow call; xWidth and yWidth hold that area's world-space size.
    /// </summary>
    internal int LeftCorr;
    internal int TopCorr;
    internal int RightCorr;
    internal int BottomCorr;
    internal float xWidth;
    internal float yWidth;
    float fps;
    /// <summary>
    /// Frame rates of recent frames, trimmed back to 9 entries after each average.
    /// </summary>
    internal Queue<float> fpsQueue;
    private float avgFPS;

    /// <summary>
    /// GDI raster operation codes: SRCCOPY copies source pixels directly, and CAPTUREBLT also
    /// includes layered windows in the copy.
    /// </summary>
    const Int32 SRCCOPY = 0x00CC0020; 
    const Int32 CAPTUREBLT = 0x40000000;

    /// <summary>
    /// Matches the Win32 RECT layout that GetWindowRect fills with the window's edges in screen
    /// coordinates.
    /// </summary>
    public struct RECT
    {
        public int Left;        
        public int Top;         
        public int Right;       
        public int Bottom;       
    }      
    [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
    private static extern bool BitBlt(IntPtr hdcDest, int nxDest, int nyDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
    [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
    private static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int nHeight);
    [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
    private static extern IntPtr CreateCompatibleDC(IntPtr hdc);
    [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
    private static extern IntPtr DeleteDC(IntPtr hdc);
    [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
    private static extern IntPtr DeleteObject(IntPtr hObject);
    [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
    private static extern IntPtr GetDesktopWindow();
    [DllImport("user32.dll", EntryPoint = "GetWindowDC")]
    private static extern IntPtr GetWindowDC(IntPtr hWnd);
    [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
    private static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDc);
    [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
    private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);
    [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
    private static extern IntPtr GetForegroundWindow();
    [DllImport("user32.dll", EntryPoint = "FindWindow")]
    private static extern IntPtr FindWindow(string className, string windowName);
    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool GetWindowRect(IntPtr hwnd, out RECT lpRect);

    

    [Button]public void ApplyTexture()
    {
        
        
        // Finds the window by Unity's window class and a fixed title; FindWindow returns zero when
        // no window matches.
        IntPtr gameHandle = FindWindow("UnityWndClass", "VR Skills Toolkit");
        using Bitmap bmp = CaptureWindow(gameHandle);
        // The 90x90 size does not matter, because LoadImage resizes the texture to the PNG's
        // dimensions.
        Texture2D texture = new Texture2D(90,90);
        // convert bmp to texture2d


        ImageResize();
        using Bitmap newbmp = new Bitmap(bmp, new Size(bmp.Width, bmp.Height));
        using MemoryStream stream = new MemoryStream();
        // The bitmap is copied at the same size and PNG-encoded in memory, since
        // Texture2D.LoadImage takes encoded PNG or JPG bytes.
        newbmp.Save(stream, ImageFormat.Png);

        texture.LoadImage(stream.ToArray());

        // The previous texture is destroyed before the swap, so the new texture made on each
        // refresh does not pile up.
        DestroyImmediate(rawImage.texture);
        rawImage.texture = texture;
        
    }

    public void ImageResize()
    {
         // Sizes this object to a quarter of StageManager's sizeDelta on each axis. The
         // BoxCollider then gets the same size, almost no depth, and a centre at half width and
         // half height from the local origin.
         gameObject.GetComponent<RectTransform>().SetWidth(StageManager.GetComponent<RectTransform>().sizeDelta.x/4);
        gameObject.GetComponent<RectTransform>().SetHeight(StageManager.GetComponent<RectTransform>().sizeDelta.y/4);
        gameObject.GetComponent<BoxCollider>().size = new Vector3(gameObject.GetComponent<RectTransform>().sizeDelta.x, gameObject.GetComponent<RectTransform>().sizeDelta.y, 0.000001f);
        gameObject.GetComponent<BoxCollider>().center = new Vector3(gameObject.GetComponent<RectTransform>().sizeDelta.x / 2, gameObject.GetComponent<RectTransform>().sizeDelta.y / 2, 0);
    }
    public void Start()
    {
        fpsQueue = new Queue<float>();
        
        StartCoroutine(ScreenRefresher());
    }
    bool Reloading = true;
    float refreshDelay = 1f;
    public void Update()
    {
        // Instant frame rate; for example, a deltaTime of 0.02 s gives 50.
        fps =   1 / Time.deltaTime;
        fpsQueue.Enqueue(fps);

        // Once 10 values are queued, avgFPS becomes their mean and the queue is cut back to 9.
        // From then on each frame averages the last 10 frames, and before that avgFPS stays 0.
        if (fpsQueue.Count > 9)
        {
            float sum = 0;

            foreach (var item in fpsQueue)
            {
                sum += item;
            }
            sum /= fpsQueue.Count;

            avgFPS = sum;
            while (fpsQueue.Count > 9)
            {
                fpsQueue.Dequeue();
            }

        }

    }
    IEnumerator ScreenRefresher()
    {
        while (Reloading)
        {
            // At 40 fps or more the delay drops by 0.02 s per refresh; below 40 it rises by 0.02
            // s, but only while under 1 s. Since avgFPS starts at 0, the early refreshes keep the
            // 1 s delay, and five fast refreshes from 1 s give 0.9 s.
            if (avgFPS >= 40)
            {
                refreshDelay-= 0.02f;
            }
            if (avgFPS < 40 && refreshDelay < 1)
            {
                refreshDelay += 0.02f;
            }
            // The capture runs before the wait, so the first picture appears as soon as Start
            // launches the loop.
            ApplyTexture();
            yield return new WaitForSeconds(refreshDelay);
            
        }
    }
    /// <summary>
    /// Returns the installed encoder whose FormatID equals the format's Guid, or null if none
    /// matches.
    /// </summary>
    private ImageCodecInfo GetEncoder(ImageFormat format)
    {
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            if (codec.FormatID == format.Guid)
            {
                return codec;
            }
        }
        return null;
    }
    /// <summary>
    /// Arguments are left, right, top and bottom in screen pixels, giving width x2-x1 and height
    /// y2-y1. The desktop area is copied into a memory bitmap and returned as a managed Bitmap.
    /// </summary>
    public Bitmap CaptureRegion(int x1, int x2, int y1, int y2)
    {
        IntPtr desktopHwnd = GetDesktopWindow();
        IntPtr desktopDC = GetWindowDC(desktopHwnd);
        IntPtr memoryDC = CreateCompatibleDC(desktopDC);
        IntPtr bitmap = CreateCompatibleBitmap(desktopDC, x2-x1, y2-y1);
        IntPtr oldBitmap = SelectObject(memoryDC, bitmap);
        // The result is checked inside try so that the finally block frees the GDI handles even
        // when the copy fails and Win32Exception is thrown.
        bool success = BitBlt(memoryDC, 0, 0, x2-x1, y2-y1, desktopDC, x1, y1, unchecked(SRCCOPY | CAPTUREBLT));
        try
        {
            if (!success)
            {
                throw new Win32Exception();
            }
            // FromHbitmap makes its own GDI+ bitmap, so the GDI bitmap can still be deleted in
            // finally.
            return System.Drawing.Image.FromHbitmap(bitmap);
        }
        finally
        {
            // The original bitmap is selected back into the DC first, so the new one is no longer
            // selected when it is deleted.
            SelectObject(memoryDC, oldBitmap);
            DeleteObject(bitmap);
            DeleteDC(memoryDC);
            ReleaseDC(desktopHwnd, desktopDC);
        }
    }
    

    public Bitmap CaptureWindow(IntPtr hWnd)
    {
        RECT window;
        Vector3[] v = new Vector3[4];
        StageManager.GetComponent<RectTransform>().GetWorldCorners(v);
        
        // Corners come in the order bottom-left, top-left, top-right, bottom-right and are used as
        // screen pixels. For example, corners (100,50) and (500,350) on a 1920x1080 screen give
        // LeftCorr 100, TopCorr 730, RightCorr 1420 and BottomCorr 50.
        xWidth = v[2].x - v[0].x;
        yWidth = v[1].y - v[0].y;
        LeftCorr = (int)(v[0].x);
        // The top offset is measured from Screen.height because Unity's y grows upward while
        // window coordinates grow downward.
        TopCorr = (Screen.height - (int)(v[1].y));
        RightCorr = (Screen.width - (int)(v[2].x));
        BottomCorr = (int)v[3].y;
        GetWindowRect(hWnd, out window);
        Bitmap image = CaptureRegion(window.Left + LeftCorr, window.Right - RightCorr, window.Top + TopCorr, window.Bottom - BottomCorr);
        
        return image;
    }


}
