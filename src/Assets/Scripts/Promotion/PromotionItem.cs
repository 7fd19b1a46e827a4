/*
 * Plain record of a promotion's name, time window and detail text.
 */
using UnityEngine;
using System;

public class PromotionItem {
    public string name;
    public DateTime startTime;
    public DateTime endTime;
    public string detail;
}
