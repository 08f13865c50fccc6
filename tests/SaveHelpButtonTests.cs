/*
 * Checks that the help save button opens a file dialog for .hlp files in streaming assets. Saving
 * writes the input field's colours and text to the file, then reloads the prefab browser one frame
 * later. A name that already ends in .hlp is not extended again.
 */
using System.IO;
using GILES.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveHelpButtonTests : Scene
{
    readonly SaveHelpButton button;

    public SaveHelpButtonTests()
    {
        new GameObject("drop").AddComponent<FileDragAndDrop>();
        button = new GameObject("save help").AddComponent<SaveHelpButton>();
        button.dialogPrefab = new GameObject("dialog").AddComponent<pb_FileDialog>();
        var f = button.inField = new GameObject("help").AddComponent<TMP_InputField>();
        // The background is blue at half alpha, and the text colour is red.
        f.gameObject.AddComponent<Image>().color = new Color(0, 0, 1, 0.5f);
        (f.textComponent = new GameObject("text").AddComponent<TextMeshProUGUI>()).color = Color.red;
        f.text = "Hold\nweld";
    }

    pb_FileDialog Open()
    {
        button.OpenSavePanel();
        return pb_ModalWindow.instance.content.GetComponent<pb_FileDialog>();
    }

    [Fact]
    public void SavingANoteWritesColoursAndTextThenReloadsTheBrowserAFrameLater()
    {
        Assert.Equal("Súgó mentése", button.tooltip);
        var dialog = Open();
        Assert.True(pb_ModalWindow.instance.gameObject.activeSelf);
        Assert.Equal((streaming, "*.hlp", true), (dialog.directory, dialog.filePattern, dialog.isFileBrowser));
        var sounds = pb_PrefabBrowser.instance.Sounds;

        dialog.Save("note");

        // The file starts with the text colour (1:0:0:1, red) and then the background colour
        // (0:0:1:0.5), each value followed by a colon; a newline and the note text come after.
        Assert.Equal("1:0:0:1:0:0:1:0.5:\nHold\nweld", File.ReadAllText(Path.Combine(streaming, "note.hlp")));
        // The browser's Sounds object survives the save itself and is gone after one frame, so the
        // reload is deferred by a frame.
        Assert.True(sounds);
        Host.Frame();
        Assert.False(sounds);
    }

    [Fact]
    public void ANameEndingInHlpIsNotDoubled()
    {
        Open().Save("note.hlp");
        // Only note.hlp is written, not note.hlp.hlp.
        Assert.Equal(new[] { Path.Combine(streaming, "note.hlp") }, Directory.GetFiles(streaming));
    }
}
