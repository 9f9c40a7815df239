/*
 * On Awake, writes the assigned collection as indented JSON to the file at path, replacing any
 * earlier contents.
 */
using System.IO;
using UnityEngine;

public class ScenarioExporter : MonoBehaviour
{
    public ScenarioCollection collection;

    void Awake()
    {
        string json = JsonUtility.ToJson(collection, true);
        StreamWriter sw = new StreamWriter(this.path, false);
        sw.WriteLine(json);
        sw.Close();
    }

    public string path = "Assets/test.txt";
}
