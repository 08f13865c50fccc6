// Stand-in for the GILES runtime level editor (GILES.pb_Scene): the level root, rebuilt from a plain level JSON.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GILES
{
    public class pb_Scene : pb_MonoBehaviourSingleton<pb_Scene>
    {
        public string currentLevelName;
        public bool isReload;
        public event Action onLevelLoaded;

        public void ThisIsAReload()
        {
            isReload = true;
        }

        // json: [{"name", "position":[x,y,z], "rotation":[euler x,y,z], "scale":[x,y,z], "active", "components":["Type"], "children":[...]}]
        public static void LoadLevel(string json, bool reload)
        {
            pb_Scene scene = instance;
            List<GameObject> old = new List<GameObject>();
            for (int i = 0; i < scene.transform.childCount; i++)
                old.Add(scene.transform.GetChild(i).gameObject);
            foreach (GameObject go in old)
                DestroyImmediate(go);
            foreach (JToken t in JArray.Parse(json))
                Build(t, scene.transform);
            if (scene.onLevelLoaded != null)
                scene.onLevelLoaded();
        }

        static void Build(JToken t, Transform parent)
        {
            GameObject go = new GameObject((string)t["name"] ?? "GameObject");
            go.transform.SetParent(parent, false);
            if (t["position"] != null) go.transform.localPosition = Vec(t["position"]);
            if (t["rotation"] != null) go.transform.localRotation = Quaternion.Euler(Vec(t["rotation"]));
            if (t["scale"] != null) go.transform.localScale = Vec(t["scale"]);
            if (t["components"] != null)
                foreach (JToken c in t["components"])
                    go.AddComponent(FindType((string)c));
            if (t["children"] != null)
                foreach (JToken c in t["children"])
                    Build(c, go.transform);
            if (t["active"] != null) go.SetActive((bool)t["active"]);
        }

        static Vector3 Vec(JToken a)
        {
            return new Vector3((float)a[0], (float)a[1], (float)a[2]);
        }

        static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = a.GetType(name);
                if (type != null)
                    return type;
            }
            throw new ArgumentException("Unknown component type " + name);
        }
    }
}
