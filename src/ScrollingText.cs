/*
 * Scrolls a label longer than 12 characters as a marquee. Every 60th frame it shows up to 12
 * characters, starting one character further into the original text each time. Shorter labels lose
 * this component at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollingText : MonoBehaviour
{
    public Text label;
    byte MaxLength = 12;

    private string fullText;

    private byte rotation;

    void Start()
    {
        fullText = label.text;
        if(fullText.Length <= MaxLength) {Destroy(this);}
    }

    void Update()
    {
        if (Time.frameCount % 60 == 0)
        {
            string texts = fullText.Remove(0, rotation);
            if(texts.Length > MaxLength) {texts = texts.Remove(MaxLength);}
            label.text = texts;
            rotation ++;
            // When rotation reaches the text length the label is shown empty for one step, then
            // scrolling restarts from the first character.
            if(string.IsNullOrEmpty(label.text)) {rotation = 0;}
        }
    }
}
