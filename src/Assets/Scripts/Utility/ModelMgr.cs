/*
 * A lazily created singleton cache that holds at most one BaseModel per type name, creating each
 * one through reflection on first request.
 */
using System;
using System.Collections.Generic;

public class ModelMgr
{
    protected static ModelMgr mInstance;
    private Dictionary<string, BaseModel> dictionary;

    private ModelMgr()
    {
        dictionary = new Dictionary<string, BaseModel>();
    }

    public static bool hasInstance
    {
        get { return mInstance != null; }
    }

    public static ModelMgr GetInstance()
    {
        if (!hasInstance)
        {
            mInstance = new ModelMgr();
        }
        return mInstance;
    }

    /// <summary>
    /// Entries are keyed by the short type name, so two model types with the same name in different
    /// namespaces share one entry. Activator needs a public parameterless constructor.
    /// </summary>
    public T GetModel<T>() where T : BaseModel
    {
        Type t = typeof(T);
        if (dictionary.ContainsKey(t.Name))
        {
            return dictionary[t.Name] as T;
        }
        T model = Activator.CreateInstance(t) as T;
        dictionary.Add(t.Name, model);
        return model;
    }

    /// <summary>
    /// Destroys every model and then drops the dictionary and instance, so the next GetInstance
    /// builds a new manager.
    /// </summary>
    public void Destroy()
    {
        Clear();
        dictionary = null;
        mInstance = null;
    }

    public void Clear()
    {
        foreach (BaseModel q in dictionary.Values)
        {
            q.Destroy();
        }
        dictionary.Clear();
    }
}
