/*
 * A plain data holder of public fields describing one PVP game entry. It has no behavior or
 * validation, so fields keep whatever values callers assign.
 */
using UnityEngine;

public class PVPParam
{
    public int nGameID;
    public int nEnabledRecommend;
    public int nPlayMode;
    public int nEntryType;
    public int nEntryFee;
    public string sGameName;
    public int nBorderType;
    public int nStartType;
    public string sStartValues;
    public string sStartInfo;
    public string sAwardValues;
    public int nGameOpen;

}
