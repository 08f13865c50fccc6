/*
 * Posts course results and step times as JSON to the configured server. Each method returns a
 * coroutine that does nothing until the caller runs it, for example with StartCoroutine. A failed
 * request is only logged as a warning.
 */
using System.Collections;
using GILES;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

// Sends course results and step times to the training platform's web service as JSON.
public class NetworkManager : MonoBehaviour
{
    public static NetworkManager instance;
    public string serverUrl = "http://127.0.0.1:8080";

    void Awake()
    {
        // The last NetworkManager to wake becomes the shared instance.
        instance = this;
    }

    public IEnumerator SetUserCourseStatus(int courseId, bool success, bool counted, float time)
    {
        var user = pb_MonoBehaviourSingleton<SavedUser>.instance.wsUser;
        // Without a web-service user, userId is sent as -1. The anonymous object's member names
        // become the JSON keys.
        return Post("/course-status", new { userId = user.HasValue ? user.Value.id : -1, courseId, success, counted, time });
    }

    public IEnumerator UploadJson(UserManager.WSActions actions)
    {
        return Post("/actions", actions);
    }

    IEnumerator Post(string path, object body)
    {
        // Trimming the trailing slash avoids a double slash when joining the base address and the
        // path.
        var request = UnityWebRequest.Post(serverUrl.TrimEnd('/') + path, JsonConvert.SerializeObject(body), "application/json");
        yield return request.SendWebRequest();
        if (request.result != UnityWebRequest.Result.Success)
            Debug.LogWarning("POST " + path + " failed: " + request.error);
    }
}
