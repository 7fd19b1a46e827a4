/*
 * A plain serializable record with a name, a min/max integer pair and four more integer values,
 * all editable in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleData
{
	[SerializeField]
	public string name;
	[SerializeField]
	public int minPoint;
	[SerializeField]
	public int maxPoint;
	[SerializeField]
	public int fristPoint;
	[SerializeField]
	public int secondPoint;
	[SerializeField]
	public int thirdPoint;
	[SerializeField]
	public int forthPoint;
}
