using System.Collections.Generic;
using GILES;
using UnityEngine;

// The tags of an imported file, loaded from GlobalTagManager by the file's path.
public class TagCloud : MonoBehaviour
{
    public string filePath;
    public List<string> tags = new List<string>();

    public void TryLoad()
    {
        tags = new List<string>(pb_MonoBehaviourSingleton<GlobalTagManager>.instance.GetTags(filePath));
    }
}
