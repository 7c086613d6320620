using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps the saved models (GameDb and the plug-ins' own) in Application.persistentDataPath, one
/// file a model named after its class: JSON, or XML when OGKey.OGDatastoreSaveAsXml is set. Each
/// model is read once and then shared; a missing file gives a new model with its defaults.
/// </summary>
public class OGDatastore
{
    private Dictionary<Type, object> models = new Dictionary<Type, object>();

    public GameDb GameDb
    {
        get { return GetModel<GameDb>(); }
    }

    /// <summary>
    /// Writes GameDb, reading or creating it first if nothing has asked for it yet.
    /// </summary>
    public void SaveGameDbToDiskIfOk()
    {
        Save(typeof(GameDb), GameDb);
    }

    public T GetModel<T>() where T : new()
    {
        object model;
        if (models.TryGetValue(typeof(T), out model))
        {
            return (T)model;
        }

        T loaded = new T();
        string path = ModelPath(typeof(T));
        if (File.Exists(path))
        {
            try
            {
                string text = File.ReadAllText(path);
                if (OGKey.OGDatastoreSaveAsXml)
                {
                    using (StringReader reader = new StringReader(text))
                    {
                        loaded = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                    }
                }
                else
                {
                    loaded = JsonUtility.FromJson<T>(text);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[OGDatastore] Unable to read [ " + path + " ], starting a new one. error=" + e.Message);
            }
        }
        models[typeof(T)] = loaded;
        return loaded;
    }

    /// <summary>
    /// Writes the model as it is now; a model never read or created is left alone.
    /// </summary>
    public void SaveModelToDisk<T>()
    {
        object model;
        if (models.TryGetValue(typeof(T), out model))
        {
            Save(typeof(T), model);
        }
    }

    /// <summary>
    /// Writes every model read or created so far (TechMgr does so when the app goes to the
    /// background), so changes the plug-ins keep in memory, such as cross-sell views, are kept.
    /// </summary>
    public void SaveAllModelsToDisk()
    {
        foreach (KeyValuePair<Type, object> pair in models)
        {
            Save(pair.Key, pair.Value);
        }
    }

    private void Save(Type type, object model)
    {
        string text;
        if (OGKey.OGDatastoreSaveAsXml)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(type).Serialize(writer, model);
                text = writer.ToString();
            }
        }
        else
        {
            text = JsonUtility.ToJson(model, true);
        }
        File.WriteAllText(ModelPath(type), text);
        if (OGKey.EnableOGDatastoreCountLog)
        {
            Debug.Log("[OGDatastore] Saved " + type.Name);
        }
    }

    /// <summary>
    /// Deletes the model's file and forgets it, so the next GetModel starts a new one.
    /// </summary>
    public void __DeleteModelFromDisk<T>()
    {
        models.Remove(typeof(T));
        string path = ModelPath(typeof(T));
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    private string ModelPath(Type type)
    {
        return Path.Combine(Application.persistentDataPath, type.Name + (OGKey.OGDatastoreSaveAsXml ? ".xml" : ".json"));
    }
}
