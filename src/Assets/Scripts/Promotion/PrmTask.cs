/*
 * Base for task-list promotions, holding overall target, progress and state values plus per-task
 * attributes.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable 0219
public class PrmTask : Promotion {

    protected float totalTargetValue;
    protected float totalCurValue;
    protected float totalProgessValue;
    protected int totalCompleteState;

    protected List<PrmTaskAttribute> taskList = new List<PrmTaskAttribute>();

}
