/*
 * Keeps every user's training history in one JSON file under the persistent data folder. The list
 * is read from the file on first access and then kept in memory. GetUserByName returns a copy of
 * the user struct, but its lists are still the stored ones. The struct itself reaches the list and
 * the disk only through UpdateUser, which rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GILES;
using Newtonsoft.Json;
using UnityEngine;

// Keeps the users and their trainings, saved as JSON under the persistent data folder.
public class UserManager : pb_MonoBehaviourSingleton<UserManager>
{
    public struct User
    {
        public string Username;
        public List<Training> trainings;
        public List<AddedTrainings> addedTrainings;
    }

    public struct WSUser
    {
        public int id;
    }

    public struct Training
    {
        public string Name;
        public string Username;
        public DateTime Date;
        public bool Success;
        public float Time;
        public List<VRAction> Actions;
        public List<Quiz> Quizzes;
    }

    public struct Quiz
    {
        public string Name;
        public bool Success;
        public float Time;
    }

    public struct VRAction
    {
        public string actionName;
        public string actionType;
        public float timeSpent;
    }

    public struct AddedTrainings
    {
        public string Name;
    }

    public struct WSActions
    {
        public int userId;
        public List<WSAction> savedActions;
    }

    public struct WSAction
    {
        public string actionComment;
        public float tactTimeCurrent;
        public float tactTimeTarget;
    }

    public string fileName = "users.json";
    List<User> users;

    string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, fileName); }
    }

    List<User> Users
    {
        get
        {
            if (users == null)
                users = File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(FilePath)) : new List<User>();
            return users;
        }
    }

    // A name not stored yet gives a new user with empty lists; UpdateUser then adds it.
    public User GetUserByName(string name)
    {
        foreach (var u in Users)
            if (u.Username == name) return u;
        return new User { Username = name, trainings = new List<Training>(), addedTrainings = new List<AddedTrainings>() };
    }

    public void UpdateUser(User user)
    {
        // This goes through the Users property, so the users field is loaded before the next lines
        // use it directly.
        int i = Users.FindIndex(u => u.Username == user.Username);
        // Users are matched by exact name, so a name not stored yet is added at the end and a
        // known one is replaced in place.
        if (i < 0) users.Add(user);
        else users[i] = user;
        // The whole list is written back on each update, not only the changed user.
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(users, Formatting.Indented));
    }
}
