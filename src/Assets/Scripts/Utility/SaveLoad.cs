/*
 * Static helpers that read, write and delete save files under a platform-dependent folder using
 * BinaryFormatter. Reads go through a binder that accepts only the single type the caller names,
 * while writes serialise whatever object they are given.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

//---------------------------------------
//类名：SaveLoad.cs
//功能：文件进行存储和加载的工具类
//---------------------------------------

public class SaveLoad
{
    private static bool useXML;

    //只允许反序列化指定的存档类型
    private sealed class SaveFileBinder : SerializationBinder
    {
        private readonly Type allowedType;

        public SaveFileBinder(Type allowedType)
        {
            this.allowedType = allowedType;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Any other type name throws, and so does every name when allowedType is null.
            // ReadSaveFile catches the exception and returns null.
            if (allowedType != null && typeName == allowedType.FullName)
            {
                return allowedType;
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    //读取和写入的文件路径
    public static string GetDocumentPath()
    {
        // On Android, ".apk" in the persistent path becomes "/Documents/". On iOS, the last five
        // characters are dropped, the path is cut back to the last '/', and "/Documents/" is
        // added; for example, "/root/app/files" becomes "/root/app/Documents/". Elsewhere the
        // result is empty, so file names are relative to the working directory.
        string pathBack = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            return Application.persistentDataPath.Replace(".apk", "/Documents/");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            pathBack = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
            return pathBack.Substring(0, pathBack.LastIndexOf('/')) + "/Documents/";
        }
        else if (Application.isEditor)
        {
            pathBack = string.Empty;
        }
        return pathBack;
    }

    ///<summary>
    ///从文件中读取
    ///</summary>
    ///<param name="filename">文件路径</param>
    ///<param name="iFileType">文件类型</param>
    public static object ReadSaveFile(string filename, System.Type iFileType)
    {
        String file = GetDocumentPath() + filename;
        // A missing file returns null without logging.
        if (!File.Exists(file))
        {
            return null;
        }
        Stream output;
        output = File.Open(file, FileMode.Open, FileAccess.Read);

        BinaryFormatter bFormatter = new BinaryFormatter();
        bFormatter.Binder = new SaveFileBinder(iFileType);

        object objectTempRetrieve = null;

        try
        {
            objectTempRetrieve = bFormatter.Deserialize(output);
            MyDebug.Log("QR: Successed to serialize.");
        }
        catch (Exception x)
        {
            MyDebug.Log("QR:Failed to deserialize. Reason: " + x.Message);
        }
        finally
        {
            output.Close();
        }
        return objectTempRetrieve;
    }

    //把文件保存到文件中
    public static void WriteSaveFile(string filename, object obj, System.Type iFileType)
    {
        string pathFile = GetDocumentPath();
        string file = pathFile + filename;

        // Serialising into memory first means the file is written only after serialisation
        // succeeds, so a SerializationException leaves any existing file unchanged. Other
        // exceptions propagate once the stream is closed.
        MemoryStream output = new MemoryStream();

        BinaryFormatter bFormatter = new BinaryFormatter();

        try
        {
            bFormatter.Serialize(output, obj);
            File.WriteAllBytes(file, output.ToArray());
        }
        catch (SerializationException x)
        {
            MyDebug.Log("QR:Failed to serialize. Reason: " + x.Message);
        }
        finally
        {
            output.Close();
        }
    }

    //删除文件
    public static void DeleteFile(string filename)
    {
        string pathFile = GetDocumentPath();
        string file = pathFile + filename;

        // Deleting a file that does not exist does nothing.
        if (File.Exists(file))
        {
            File.Delete(file);
        }
    }
}
