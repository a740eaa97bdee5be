/*
 * Saves and loads the player's level records as a binary file whose location depends on the
 * platform. LoadPlayerData deserializes the file into the playerData field, or puts a fresh empty
 * PlayerData there when no file exists, and returns it. SavePlayerData writes whatever that field
 * holds, so edits must go to the object Load returned. A nested binder vets every type named in
 * the file and throws on any it rejects, aborting the load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
/// <summary>
/// 玩家数据保存读取
/// </summary>
public class PlayerDataOperator : MonoBehaviour
{
    private string path;
    private static PlayerDataOperator _Instance;
    /// <summary>
    /// Starts as the PlayerData singleton, but each load replaces it with a deserialized or new
    /// object.
    /// </summary>
    public PlayerData playerData = PlayerData.GetInstance();
    public static PlayerDataOperator GetInstance()
    {
        if (_Instance==null) {
            _Instance = new GameObject("PlayerDataOperator").AddComponent<PlayerDataOperator>();
        }
        return _Instance;
    }
    /// <summary>
    /// 加载玩家数据
    /// </summary>
    public PlayerData LoadPlayerData()
    {
        path = SetPath();
        if (File.Exists(path))
        {
            BinaryFormatter Formatter = new BinaryFormatter();
            // Every type name read from the file passes through this binder; a rejected one raises
            // SerializationException, which LoadPlayerData does not catch.
            Formatter.Binder = new PlayerDataBinder();
            using (FileStream file = File.Open(path, FileMode.Open))
            {
                playerData = (PlayerData)Formatter.Deserialize(file);
            }
        }
        else
        {
           playerData = new PlayerData();
        }
        return playerData;
    }
    /// <summary>
    /// 保存玩家数据
    /// </summary>
    public void SavePlayerData()
    {
        path = SetPath();
        BinaryFormatter Formatter = new BinaryFormatter();
        // FileMode.Create truncates an existing save, so the file holds only the latest snapshot.
        using (FileStream file = new FileStream(path, FileMode.Create))
        {
            Formatter.Serialize(file, playerData);
        }
    }
    /// <summary>
    /// The Windows player keeps the save under streamingAssetsPath, every other platform under
    /// persistentDataPath.
    /// </summary>
    private string SetPath()
    {
        //Android
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/playerData.txt";
        }
        //Windows
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = Application.streamingAssetsPath + "/playerData.txt";
        }
        //Editor and other platforms
        else
        {
            path = Application.persistentDataPath + "/playerData.txt";
        }
        return path;
    }
    /// <summary>
    /// 只允许存档中出现的类型
    /// </summary>
    private sealed class PlayerDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // An unresolvable name yields null and is rejected like a disallowed type.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("不允许的存档类型: " + typeName);
            }
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays are judged by their element type, so int[][] recurses twice before passing as
            // a primitive.
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                // Only List<T> is accepted among generic types, and only when every type argument
                // passes too.
                if (type.GetGenericTypeDefinition() != typeof(List<>))
                {
                    return false;
                }
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                    {
                        return false;
                    }
                }
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
            {
                return true;
            }
            // Anything else must come from the assembly that defines PlayerData; a System.IO type,
            // for example, fails here.
            return type.Assembly == typeof(PlayerData).Assembly;
        }
    }
}
