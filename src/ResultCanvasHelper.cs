/*
 * Holds the text fields of one results row, which ResultCanvas.ShowResultCanvas fills; Start and
 * Update are empty.
 */
using UnityEngine.UI;
using UnityEngine;

public class ResultCanvasHelper : MonoBehaviour
{
    public GameObject canvas;
    public Text actionName;
    public Text succes;
    public Text takt;
    public Text timeSpent;
    public Text useful;
    public Text progress;
    void Start()
    {
    }

    void Update()
    {
    }
    
}
