/*
 * Persists data with BinaryFormatter under Application.persistentDataPath. level_N.fun holds a
 * LevelData snapshot and settings.fun holds OptionsData. privacy.fun is an empty marker whose
 * existence alone is the stored flag. Loads return null when the file is missing, and reading goes
 * through SaveDataBinder, which accepts only the two save types.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class SaveSystem : MonoBehaviour
{
    public static void SaveLevel(int levelNum)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/level_" + levelNum + ".fun";
        // FileMode.Create overwrites any earlier save for this level number.
        FileStream fs = new FileStream(path, FileMode.Create);

        // LevelData reads the live scene, so this must be called while the player, king and
        // soldier army exist.
        LevelData data = new LevelData();
        formatter.Serialize(fs, data);
        fs.Close();
    }

    public static void SavePrivacy()
    {
        string path = Application.persistentDataPath + "/privacy.fun";
        // Creates the marker only once. Its contents are never written or read.
        if (File.Exists(path) == false){
            FileStream fs = File.Create(path);
            fs.Close();
        }
    }

    public static bool LoadPrivacy()
    {
        string path = Application.persistentDataPath + "/privacy.fun";
        if (File.Exists(path) == false)
        {
            return false;
        }
        
        return true;
    }

    public static LevelData LoadLevel(int levelNum)
    {
        string path = Application.persistentDataPath + "/level_" + levelNum + ".fun";
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            FileStream fs = new FileStream(path, FileMode.Open);

            // The as cast yields null if the stream holds a different root type.
            LevelData data = formatter.Deserialize(fs) as LevelData;
            fs.Close();
            return data;
        }
        else{
            Debug.LogError("Save file not found in " + path);
            return null;
        }
    }

    public static void SaveOptions(int numColor, float music, float effects)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + "/settings.fun";
        FileStream fs = new FileStream(path, FileMode.Create);

        OptionsData data = new OptionsData(numColor, music, effects);
        formatter.Serialize(fs, data);
        fs.Close();
    }

    public static OptionsData LoadOptions()
    {
        string path = Application.persistentDataPath + "/settings.fun";
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            FileStream fs = new FileStream(path, FileMode.Open);

            OptionsData data = formatter.Deserialize(fs) as OptionsData;
            fs.Close();
            return data;
        }
        else
        {
            Debug.Log("Save file not found in " + path);
            return null;
        }
    }

    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Matches on the full type name alone and ignores the assembly name. Any other type name
        /// throws, which aborts the load.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(LevelData).FullName)
            {
                return typeof(LevelData);
            }
            if (typeName == typeof(OptionsData).FullName)
            {
                return typeof(OptionsData);
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

}
