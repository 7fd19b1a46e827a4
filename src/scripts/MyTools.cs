/*
 * Helpers for randomness: a weighted index pick and integer or float ranges, each generator call
 * seeding a new System.Random from four cryptographic random bytes.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;

public class MyTools
{

    /// <summary>
    /// 根据权值返回加权后随机的第几个概率
    /// </summary>
    /// <param name="chance">每一个物体的概率权值</param>
    public static int RandomForMuch(List<float> chance)
    {
        // Walks the weights as consecutive half-open intervals; with weights 0.2, 0.5, 0.3 and
        // target 0.6 the second interval [0.2, 0.7) matches and 1 is returned. An empty list, or a
        // target beyond the sum of the weights, gives 0.
        float target = new TomatoTools().GetFloatRandom(0f, 1f);
        float currentStep = 0;
        for (int i = 0; i < chance.Count; i++)
        {
            if (CompareNumber(target, currentStep, currentStep + chance[i]))
            {
                return i;
            }
            currentStep += chance[i];
        }
        return 0;
    }

    /// <summary>
    /// 比较target是否在min和max的范围中 含min不含max
    /// </summary>
    public static bool CompareNumber(float target,float min,float max)
    {
        if(target >= min && target < max)
        {
            return true;
        }
        else
        {
            return false;
        }
    } 
    
    public float GetFloatRandom(float x, float y)
    {
        System.Random rand = new System.Random(Chaos_GetRandomSeed());
        // Bounds are scaled by 100000 and drawn as integers, so results have five-decimal steps
        // and never reach y; for 0 and 1 the values run from 0 to 0.99999.
        float RandomValue = (((System.Single)rand.Next((int)(x * 100000), (int)(y * 100000))) / 100000);
        return RandomValue;
    }

    public int GetIntRandom(int x, int y)
    {
        System.Random rand = new System.Random(Chaos_GetRandomSeed());
        // y is exclusive, as for System.Random.Next.
        int ResultValue = rand.Next(x, y);
        return ResultValue;
    }

    private int Chaos_GetRandomSeed()
    {
        byte[] bytes = new byte[4];
        System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
        rng.GetBytes(bytes);
        // The four bytes are read as a signed Int32, so the seed may be negative.
        return System.BitConverter.ToInt32(bytes, 0);
    }
}
