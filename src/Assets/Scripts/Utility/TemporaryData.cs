/*
 * A shared store of attribute bonuses. Each bonus type from 1 to 18 keeps a map of source to
 * value, and GetBouns sums each map into plus. InitialData must run before AddBouns, DecBouns or
 * GetBouns, because all three index bouns directly and throw on a missing type.
 */
using System.Collections.Generic;

//---------------------------------------
//类名：TemporaryData.cs
//功能：进行临时数据的存储
//---------------------------------------

//用于保存临时信息到全局数据结构中
public class TemporaryData
{
    public static TemporaryData tInstance;
    public Dictionary<AttributeBounsType, Dictionary<object, float>> bouns = new Dictionary<AttributeBounsType, Dictionary<object, float>>();//全局加成数据结构
    public Dictionary<AttributeBounsType, float> plus = new Dictionary<AttributeBounsType, float>();//最终加成数据结构

    public static bool hasInstance
    {
        get { return tInstance != null; }
    }

    public static TemporaryData GetInstance()
    {
        if (hasInstance == false)
        {
            tInstance = new TemporaryData();
        }
        return tInstance;
    }

    //初始化一份临时数据
    public void InitialData()
    {
        // Clearing first lets this run again without Add throwing on duplicate types.
        bouns.Clear();
        for (int i = 1; i < 19; i++)
        {
            bouns.Add((AttributeBounsType)i, new Dictionary<object, float>());
        }
    }

    //添加一项临时信息
    public void AddBouns(AttributeBounsType attributeBounsType, object obj, float value)
    {
        // Each source gives one value per type, and adding it again replaces that value instead of
        // summing.
        if (bouns[attributeBounsType].ContainsKey(obj))
        {
            bouns[attributeBounsType][obj] = value;
        }
        else
        {
            bouns[attributeBounsType].Add(obj, value);
        }
    }

    /// <summary>
    /// 删除与该对象相关的全局加成信息
    /// </summary>
    /// <param name="obj">需要删除的加成信息相关的对象</param>
    public void DecBouns(object obj)
    {
        // The source is removed from all 18 types, and Remove on a missing key does nothing.
        for (int i = 1; i <= 18; i++)
        {
            bouns[(AttributeBounsType)i].Remove(obj);
        }
    }

    //综合每项类型的加成，得出最终的加成值
    public void GetBouns()
    {
        // Two sources at 0.1 and 0.25 give plus = 0.35, and a type with no sources gets 0.
        for (int i = 1; i < 19; i++)
        {
            float result = 0;
            foreach (float j in bouns[(AttributeBounsType)i].Values)
            {
                result += j;
            }
            if (plus.ContainsKey((AttributeBounsType)i))
            {
                plus[(AttributeBounsType)i] = result;
            }
            else
            {
                plus.Add((AttributeBounsType)i, result);
            }
        }
    }
}
