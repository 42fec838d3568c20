/*
 * Writes any object to a file with BinaryFormatter and reads it back as T; File.Create overwrites
 * an existing file, and Load throws if the file is missing or holds a different type.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SerializationManager : Singleton<SerializationManager> {
    public override void Awake()
    {
        base.Awake();
    }

    public void Save<T>(string fileName, T instance)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(fileName);
        bf.Serialize(file, instance);
        file.Close();
    }

    public T Load<T>(string fileName)
    {
        using FileStream file = new FileStream(fileName, FileMode.Open);
        BinaryFormatter bf = new BinaryFormatter();
        T instance = (T) bf.Deserialize(file);
        file.Close();
        return instance;
    }
}
