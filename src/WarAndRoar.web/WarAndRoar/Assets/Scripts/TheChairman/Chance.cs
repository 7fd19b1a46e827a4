/*
 * Nested lists of float chances; both constructors create empty lists, so a newly built instance
 * has no null list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Chance
{
    public List<ChanceNumber> chance;
    public Chance()
    {
        chance = new List<ChanceNumber>();
    }
}
[System.Serializable]
public class ChanceNumber
{
    public List<float> chance;
    public ChanceNumber()
    {
        chance = new List<float>();
    }
}
