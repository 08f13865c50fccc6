/*
 * Toolbar button that saves the text of a TextMeshPro input field as a .hlp file. OpenSavePanel
 * shows a file dialog rooted at the streaming assets folder. OnSave then writes the field's
 * colours and text, hands the new file to the drag-and-drop handler as if it had been dropped, and
 * reloads the prefab browser one frame later.
 */
using GILES;
using GILES.Interface;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SaveHelpButton : pb_ToolbarButton
{
    public pb_FileDialog dialogPrefab;
    public TMP_InputField inField;
    public override string tooltip
    {
        get
        {
            return Macro.T("BTN_SAVE_HELP");
        }
    }
    public void OpenSavePanel()
    {
        var dialog = Instantiate(dialogPrefab);
        dialog.SetDirectory(Application.streamingAssetsPath);
        dialog.isFileBrowser = true;
        dialog.filePattern = "*.hlp";
        dialog.AddOnSaveListener(OnSave);
        pb_ModalWindow.SetContent(dialog.gameObject);
        pb_ModalWindow.SetTitle("BTN_SAVE_HELP");
        pb_ModalWindow.Show();
    }
    void OnSave(string path)
    {
        
        Color tc = inField.textComponent.color;
        Color bc = inField.GetComponent<Image>().color;
        // File layout is eight colon-separated floats, text RGBA then background RGBA from the
        // field's Image, ending in a colon and newline, then the raw text. For example, white text
        // on black gives 1:1:1:1:0:0:0:1: and a newline. The .hlp extension is added only when the
        // chosen path lacks it.
        File.WriteAllText(path + (path.EndsWith(".hlp") ? "" : ".hlp"), tc.r + ":" + tc.g + ":" + tc.b + ":" + tc.a + ":" + bc.r + ":" + bc.g + ":" + bc.b + ":" + bc.a + ":\n" + inField.text);
        B83.Win32.POINT p = new B83.Win32.POINT(-1, -1);
        // The saved path, with the same extension rule, goes to FileDragAndDrop.OnFiles with point
        // (-1,-1). A FileDragAndDrop must exist in the scene for this lookup to return one.
        FindObjectOfType<FileDragAndDrop>().OnFiles(new System.Collections.Generic.List<string>() { path + (path.EndsWith(".hlp") ? "" : ".hlp") }, p);
        StartCoroutine(WaitOneReload());
        
    }
    IEnumerator WaitOneReload()
    {
        // Yields one frame so ReloadAll runs after the work OnFiles did in the saving frame.
        yield return null;
        pb_PrefabBrowser.instance.ReloadAll();
    }
    string TimeStamp()
    {
        System.DateTime dt = System.DateTime.Now;
        // Month, day, hour, minute and second are zero-padded to two digits and milliseconds to
        // three.
        return string.Format("{0}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}.{6:D3}Z", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
    }
}
