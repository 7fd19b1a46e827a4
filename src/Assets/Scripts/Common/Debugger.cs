/*
 * Wraps Unity's Debug.Log, LogError and LogWarning behind a key filter and a global switch, and
 * can turn an object into a one-line dump of its public fields and properties. The short overloads
 * log under the key "Default", the keyed overloads check that key against filters, and the context
 * overloads then check EnableLog. So a plain Log(message) reaches the console only when filters
 * holds "Default" and EnableLog is true. The params overloads build a dump of every argument up
 * front and are gated by the filter alone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Linq;

public class Debugger
{
    #region LogMessage

    //关闭所有的DEBUG调试信息
    public static bool EnableLog = false;

    //只输出对应关键字的调试信息
    public static List<string> filters = new List<string>();

    #region Log
    /// <summary>
    /// Puts the type name in front of the recursive dump and tidies the separators: for a Foo with
    /// fields a=1 and b=2 the raw text "Foo{a:1,b:2,}," becomes "Foo{a:1,b:2}" after the two
    /// replacements and TrimEnd. A null argument throws, because GetType is called on it.
    /// </summary>
    static string GetObjctMember(object o)
    {
        string _log = (o.GetType() + GetObjctMMember(o));
        _log = _log.Replace(",}", "}");
        _log = _log.Replace("{,", "{");
        _log = _log.TrimEnd(',');
        return _log;
    }
    //获得变量的内容变量
    static string GetObjctMMember(object o)
    {
        string m = "{";
        if (o is System.Collections.IList ||
       o is System.Collections.Hashtable ||
       o is System.Collections.IDictionary)
        {
            foreach (object ov in (o as IEnumerable))
            {
                // A null element reaching this call throws, since the recursion calls GetType on
                // it.
                m += GetObjctMMember(ov);
            }
        }
        else
        {
            //类变量
            FieldInfo[] myFieldInfo = o.GetType().GetFields();
            //属性变量
            PropertyInfo[] pArray = o.GetType().GetProperties();
            //循环变量中内容
            foreach (FieldInfo tempinfo in myFieldInfo)
            {
                // A null member fails every is test and falls to the else branch, printing as
                // "name:,".
                object myValue = tempinfo.GetValue(o);
                if (myValue is System.Collections.IList ||
                    myValue is System.Collections.Hashtable ||
                    myValue is System.Collections.IDictionary)
                {
                    m += tempinfo.Name + "{";
                    foreach (object ov in (myValue as IEnumerable))
                    {
                        m += GetObjctMMember(ov);
                    }
                    m += "},";
                }
                else
                {
                    // Non-collection values are written with ToString, so nested objects are not
                    // expanded further.
                    m += (tempinfo.Name + ":" + tempinfo.GetValue(o) + ",");
                }
            }
            //循环属性变量中的内容
            foreach (PropertyInfo tempinfo in pArray)
            {
                // Indexers need arguments, so GetValue(o, null) would throw for them; they are
                // skipped.
                if (tempinfo.GetIndexParameters().Length > 0)
                    continue;
                object myValue = tempinfo.GetValue(o, null);
                if (myValue is System.Collections.IList ||
                    myValue is System.Collections.Hashtable ||
                    myValue is System.Collections.IDictionary)
                {
                    m += tempinfo.Name + "{";
                    foreach (object ov in (myValue as IEnumerable))
                    {
                        m += GetObjctMMember(ov);
                    }
                    m += "},";
                }
                else
                {
                    m += (tempinfo.Name + ":" + tempinfo.GetValue(o, null) + ",");
                }
            }
        }
        // Every level ends with "},"; GetObjctMember later removes the comma where a closing brace
        // follows.
        m += "},";
        return m;
    }


    /// <summary>
    /// Passes on with no context object, so output also needs EnableLog to be true.
    /// </summary>
    public static void LogAddKey(string key, object message, bool showMember)
    {
        if (filters.Contains(key))
        {
            Log(message,null,showMember);
        }
    }


    /// <summary>
    /// Builds the dump of every argument before checking the key, so the reflection work runs even
    /// when the key is filtered out; output here does not depend on EnableLog.
    /// </summary>
    public static void LogAddKey(string key, bool showMember, params object[] contents)
    {
        string _localLogInfo = string.Empty;
        foreach (var content in contents)
        {
            _localLogInfo += GetObjctMember(content);
        }

        if (filters.Contains(key))
        {
            if(showMember){
                UnityEngine.Debug.Log(_localLogInfo, null);
            }else{
                // With showMember false, the params array itself is handed to Debug.Log as the
                // message object.
                UnityEngine.Debug.Log(contents, null);
            }
        }
    }

    /// <summary>
    /// Shorthand for the "Default" key; filters must contain "Default" for anything to print.
    /// </summary>
    public static void Log(object message, bool showMember)
    {
        LogAddKey("Default", message,showMember);
    }

    public static void Log(object message)
    {
        LogAddKey("Default", message, false);
    }
    /// <summary>
    /// Last gate on the single-message path: nothing is written unless EnableLog is true. With
    /// showMember the dump replaces the message and the context is not passed on.
    /// </summary>
    public static void Log(object message, UnityEngine.Object context, bool showMember)
    {
        if (EnableLog)
        {
            if (showMember)
            {
                UnityEngine.Debug.Log(GetObjctMember(message), null);
            }
            else
            {
                UnityEngine.Debug.Log(message, context);
            }
        }
    }


    #endregion
    #region LogError
    /// <summary>
    /// Same routing as the Log overloads, writing through Debug.LogError.
    /// </summary>
    public static void LogErrorAddKey(string key, object message, bool showMember)
    {
        if (filters.Contains(key))
        {
            LogError(message, null, showMember);
        }
    }


    public static void LogErrorAddKey(string key, bool showMember, params object[] contents)
    {
        string _localLogInfo = string.Empty;
        foreach (var content in contents)
        {
            _localLogInfo += GetObjctMember(content);
        }

        if (filters.Contains(key))
        {
            if (showMember)
            {
                UnityEngine.Debug.LogError(_localLogInfo, null);
            }
            else
            {
                UnityEngine.Debug.LogError(contents, null);
            }
        }
    }

    public static void LogError(object message, bool showMember)
    {
        LogErrorAddKey("Default", message, showMember);
    }

    public static void LogError(object message)
    {
        LogErrorAddKey("Default", message, false);
    }
    public static void LogError(object message, UnityEngine.Object context, bool showMember)
    {
        if (EnableLog)
        {
            if (showMember)
            {
                UnityEngine.Debug.LogError(GetObjctMember(message), null);
            }
            else
            {
                UnityEngine.Debug.LogError(message, context);
            }
        }
    }
    #endregion
    #region LogWarning
    /// <summary>
    /// Same routing as the Log overloads, writing through Debug.LogWarning.
    /// </summary>
    public static void LogWarningAddKey(string key, object message, bool showMember)
    {
        if (filters.Contains(key))
        {
            LogWarning(message, null, showMember);
        }
    }


    public static void LogWarningAddKey(string key, bool showMember, params object[] contents)
    {
        string _localLogInfo = string.Empty;
        foreach (var content in contents)
        {
            _localLogInfo += GetObjctMember(content);
        }

        if (filters.Contains(key))
        {
            if (showMember)
            {
                UnityEngine.Debug.LogWarning(_localLogInfo, null);
            }
            else
            {
                UnityEngine.Debug.LogWarning(contents, null);
            }
        }
    }

    public static void LogWarning(object message, bool showMember)
    {
        LogWarningAddKey("Default", message, showMember);
    }

    public static void LogWarning(object message)
    {
        LogWarningAddKey("Default", message, false);
    }
    public static void LogWarning(object message, UnityEngine.Object context, bool showMember)
    {
        if (EnableLog)
        {
            if (showMember)
            {
                UnityEngine.Debug.LogWarning(GetObjctMember(message), null);
            }
            else
            {
                UnityEngine.Debug.LogWarning(message, context);
            }
        }
    }
    #endregion
    #endregion

}
