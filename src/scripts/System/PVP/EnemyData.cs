/*
 * Holds one enemy's stats and fills them from a comma-separated line: name, hp, hitCount, damage,
 * agility, xp, gold. For example, "a,10,3,2,1,5,8" sets hp to 10 and gold to 8.
 */
using UnityEngine;

public class EnemyData : ScriptableObject {
	public int hp;
	public int hitCount;
	public int damage;

	public int agility;

	public int xp;
	public int gold;
    
	public void Load(string line){
		string[] fields = line.Split(',');
        name = fields[0];
		hp = System.Convert.ToInt32(fields[1]);
		hitCount = System.Convert.ToInt32(fields[2]);
		damage = System.Convert.ToInt32(fields[3]);
		agility = System.Convert.ToInt32(fields[4]);
		xp = System.Convert.ToInt32(fields[5]);
		gold = System.Convert.ToInt32(fields[6]);
	}
}
