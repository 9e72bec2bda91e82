/*
 * Stores any serializable object in player preferences under a string key. Save binary-serializes
 * the object and encodes the bytes as Base64 text, and Load reverses both steps. The static Save
 * and Load go through the singleton instance's string accessors. Until that instance exists, they
 * log an error and store nothing or return null.
 */
using UnityEngine;

using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace ValvoVia {
    public class DataManager : PersistentSingleton<DataManager>
    {
        public static BinaryFormatter binaryFormatter = new BinaryFormatter();

        public static void Save(string key, object obj)
        {
            if (instance == null)
            {
                Debug.LogError("Cannot save " + key + ". DataManager instance not initialized.");
                return;
            }
            Debug.Log(key + ", " + obj.ToString());
            MemoryStream memoryStream = new MemoryStream();
            binaryFormatter.Serialize(memoryStream, obj);

            // Base64 turns the raw bytes into text that a string preference can hold.
            string data = Convert.ToBase64String(memoryStream.ToArray());
            instance.SetString(key, data);
        }

        public static object Load(string key)
        {
            if (instance == null)
            {
                Debug.LogError("Cannot load " + key + ". DataManager instance not initialized.");
                return null;
            }
            string data = instance.GetString(key);

            // A key that was never written reads back empty, so Load reports null and callers such
            // as AudioManager fall back to their defaults.
            if (data == string.Empty)
            {
                return null;
            }

            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(data));
            // The caller must cast the result back to the type that was saved under this key.
            return binaryFormatter.Deserialize(memoryStream);

        }

        public string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public float GetFloat(string key)
        {
            return PlayerPrefs.GetFloat(key);
        }

        public int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }
    }
}
