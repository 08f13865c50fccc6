/*
 * Component whose only content is a public UserManager.User field for other code to set or read.
 */
using UnityEngine;
using GILES.Serialization;
using Newtonsoft.Json;

public class SaveSelectedUser : MonoBehaviour
{
    public UserManager.User selectedUser;
}
