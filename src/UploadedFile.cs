using UnityEngine;

// The raw bytes of an uploaded model, kept so it can be saved or uploaded again.
public class UploadedFile : MonoBehaviour
{
    public byte[] modelData;
    public string fileName;
    public bool global;
}
