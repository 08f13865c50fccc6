/*
 * Shows a blurred overlay with a command text while an external process runs, and animates a set
 * of bar elements. showBlur turns the canvas on, fades the blur in over half a second and starts a
 * coroutine that cycles three sound indicators until the process exits. hideBlur fades the blur
 * out and turns the canvas off only once that fade has finished. Update runs on its own, changing
 * the element heights every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlurTheScene : MonoBehaviour
{
    public GameObject canvas;
    public GameObject blurImage;
    public GameObject blurImage2;
    public GameObject blur;
    public GameObject Sound2;
    public GameObject Sound3;
    public GameObject Sound4;
    public GameObject[] Elements;
    public GameObject OtherElements;
    /// <summary>
    /// Set in Start, so it stays null until an instance has started, and the last instance to start
    /// replaces it.
    /// </summary>
    public static BlurTheScene Instance;
    public Text Command;

    public void Start()
    {
        Instance = this;
    }

    private float random = 40;
    public void Update()
    {
       

        for (int i = 0; i < Elements.Length; i++)
        {
            // Each frame every element eases its height part of the way toward a new random target
            // between 10 and 200. At 60 fps the factor is about 0.17, so the bars jitter instead
            // of settling.
            random = UnityEngine.Random.Range(10f, 200f);
            Vector2 sd2 = Elements[i].GetComponent<RectTransform>().sizeDelta;
            sd2.y = Mathf.Lerp(sd2.y, random, Time.deltaTime * 10);
            Elements[i].GetComponent<RectTransform>().sizeDelta = sd2;
        }
    }
    private void OnDisable()
    {
    }
    public void showBlur(System.Diagnostics.Process p, string text)
    {
        canvas.SetActive(true);
        OtherElements.SetActive(true);
        StartCoroutine(SetAlpha(0, 1, false));
        StartCoroutine(Speaker(p));
        Command.text = text;
    }
    public void hideBlur()
    {

        OtherElements.SetActive(false);
        StartCoroutine(SetAlpha(1, 0, true));
    }
    IEnumerator SetAlpha(float startAlpha, float endAlpha, bool hide)
    {
        Debug.Log("szia");
        yield return null;
        float time = 0;
        float duration = 0.5f;
        CanvasGroup cggo = blurImage.GetComponent<CanvasGroup>();
        Material blurgo = blur.GetComponent<Image>().material;
        Color tmpcolor = blurImage2.GetComponent<Image>().material.GetColor("_Color");
        while (time <= duration)
        {
            time += Time.deltaTime;
            // The lerp parameter is elapsed time over 0.5 seconds, so alpha reaches the end value
            // after about half a second. The blur bump amount follows alpha, from 0 to 10.
            cggo.alpha = Mathf.Lerp(startAlpha, endAlpha, time / duration);
            blurgo.SetFloat("_BumpAmt", cggo.alpha * 10);
            tmpcolor.a = cggo.alpha * 155;
            yield return null;
        }
        if (hide)
            canvas.SetActive(false);
    }

    private IEnumerator Speaker(System.Diagnostics.Process p)
    {
        // Turns on Sound2, Sound3 and Sound4 one at a time, half a second apart, then turns all
        // three off, and repeats while the process is still running.
        while (!p.HasExited)
        {
            if (!Sound2.activeInHierarchy)
            {
                Sound2.SetActive(true);
                yield return new WaitForSeconds(.5f);
            }
            if (!Sound3.activeInHierarchy)
            {
                Sound3.SetActive(true);
                yield return new WaitForSeconds(.5f);
            }
            if (!Sound4.activeInHierarchy)
            {
                Sound4.SetActive(true);
                yield return new WaitForSeconds(.5f);
            }
            if (Sound2.activeInHierarchy && Sound3.activeInHierarchy && Sound4.activeInHierarchy)
            {
                Sound2.SetActive(false);
                Sound3.SetActive(false);
                Sound4.SetActive(false);
                yield return new WaitForSeconds(.5f);
            }
        }
    }
}
