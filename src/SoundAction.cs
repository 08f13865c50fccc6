/*
 * Plays a sound file picked from a dropdown when the action is triggered, then passes control to
 * its first output. The dropdown lists the sound names shown in the prefab browser, and each name
 * is resolved to a file by searching StreamingAssets recursively. Depending on
 * triggerNextOnSoundEnd, the next action fires right away or when the player reports that the
 * sound stopped. The chosen name and that flag are kept through ISerializable.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.UI;
using GILES.Interface;

public class SoundAction : ActionObject, ISerializable
{
    public Dropdown selector;

    public NAudioPlayer player;

    internal string selectedSound;

    /// <summary>
    /// When true, the first output fires from the SoundStopped handler rather than at trigger time.
    /// </summary>
    internal bool triggerNextOnSoundEnd;

    bool deactivated;

    public override void Start()
    {
        base.Start();
        player.SoundStopped += Player_SoundStopped;
        FillDropdown();
        selector.onValueChanged.AddListener(OnDropdownChanged);

        if (triggerNextOnSoundEnd)
            GetComponentInChildren<Toggle>().isOn = triggerNextOnSoundEnd;
    }

    /// <summary>
    /// Allows one SoundStopped reaction per trigger; Triggered sets it back to true.
    /// </summary>
    bool once = true;

    private void Player_SoundStopped(object sender, EventArgs e)
    {
        if (!once)
            return;
        once = false;

        statusImg.color = Color.red;
        if (triggerNextOnSoundEnd)
            TriggerNow();
    }

    public void PlayStopPreview()
    {
        if (player.isPlaying)
            player.StopAudio();
        else
            player.PlayAudio();
    }


    /// <summary>
    /// Rebuilds the options from the browser's Text labels, then selects the saved sound by exact
    /// text match, or option 0 when nothing was saved.
    /// </summary>
    private void FillDropdown()
    {
        selector.ClearOptions();

        foreach (Text t in GameObject.FindObjectOfType<pb_PrefabBrowser>().Sounds.transform
                     .GetComponentsInChildren<Text>()) selector.options.Add(new Dropdown.OptionData(t.text));
        // OnDropdownChanged(0) overwrites selectedSound, so the saved name has to be read first.
        string saved = selectedSound; // OnDropdownChanged(0) overwrites selectedSound
        OnDropdownChanged(0);
        if (!string.IsNullOrEmpty(saved))
        {
            for (int i = 0; i < selector.options.Count; i++)
                if (selector.options[i].text == saved)
                {
                    selector.value = i;
                    OnDropdownChanged(i);
                    break;
                }
                else
                    OnDropdownChanged(0);
        }
    }

    public void OnDropdownChanged(int value)
    {
        player.StopAudio();
        // Ignores indexes past the end of the list: with 3 options, value 3 gives 3 < 4 and
        // returns, while selectedSound and the player path stay unchanged.
        if (selector.options.Count < value + 1)
            return;
        selectedSound = selector.options[value].text;
        string[] assetNames =
            Directory.GetFiles(Application.streamingAssetsPath, selector.options[value].text, SearchOption.AllDirectories);
        // Only a unique file name sets the player path; zero or several matches leave the old path
        // and log an error.
        if (assetNames.Length == 1)
        {
            player.SetFilePath(assetNames[0]);
            return;
        }

        Debug.LogError("More than one sound file found with the same name! (or zero)");
    }

    public override void Deactivate()
    {
        base.Deactivate();
        deactivated = true;
    }

    public override void Triggered(string id)
    {
        if (deactivated)
            return;
        once = true;
        // When no path was set, the first file found is used, even if there are several matches.
        if (string.IsNullOrEmpty(player.filePath))
        {
            string[] assetNames =
                Directory.GetFiles(Application.streamingAssetsPath, selectedSound, SearchOption.AllDirectories);
            if (assetNames.Length >= 1)
            {
                player.SetFilePath(assetNames[0]);
            }
        }
        base.Triggered(id);
        player.PlayAudio();
        // Without the end-of-sound wait, the output fires while the sound is still playing.
        if (!triggerNextOnSoundEnd)
            TriggerNow();
    }

    public void OnToggleChanged(bool value)
    {
        triggerNextOnSoundEnd = value;
    }

    public void TriggerNow()
    {
        TriggerOutput(outPuts[0].name);
        statusImg.color = Color.green;
    }

    public SoundAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        selectedSound = (string)info.GetValue("selectedSound", typeof(string));
        // Older saves may lack this value; GetBoolean then throws and the flag stays false.
        try
        {
            triggerNextOnSoundEnd = info.GetBoolean("triggerNextOnSoundEnd");
        }
        catch (Exception)
        {
        }
    }

    public new void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue("selectedSound", selectedSound, typeof(string));
        info.AddValue("triggerNextOnSoundEnd", triggerNextOnSoundEnd, typeof(bool));
    }
}
