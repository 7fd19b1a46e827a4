/*
 * Rains a row of drops. Start reads the drop count for the caster's TrackRain level and sets a
 * start point 7 units left of the caster and 7 above the camera. ProduceRain then spawns one drop
 * every 0.3 seconds, each one 3 units further right.
 */
using UnityEngine;
using System.Collections;
 
public class TrackRain : SkillManager {

	
	TrackRaindrops[] fireRaindrop ;
	Transform camera;

	GameObject trackRaindrop;
	Vector3 position;
	
	int number = 25;
	 int level;

  void OnEnable()
  {

  }

	void Start ()
  {

		trackRaindrop =PrefabNeeds.prefab["FireRaindrops"] ;
		
		level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[(int)SkillName.TrackRain];
		
		number = int.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.TrackRain].skilldata[level - 1].skillAttribute[0]);

		position = new Vector3(conjure.position.x - 7, GameManager.intance.mainCamera.transform.position.y + 7, conjure.position.z);

		StartCoroutine("ProduceRain");

		CameraMove_zh.Instance.ShakeCamera(0.2f, 1 * 0.001f);

    }

    void Update()
    {
		
    }

	IEnumerator ProduceRain()
	{
		// The count drops before each spawn, so a count of 3 gives exactly three drops, at the
		// caster's x -7, -4 and -1.
		number--;
		
		GameObject o = Instantiate(trackRaindrop,position,Quaternion.identity) as GameObject;

		o.GetComponent<SkillManager>().conjure = conjure;

		position += new Vector3(3,0,0);

		yield return new WaitForSeconds(0.3f);

		if(number <= 0){
			StopCoroutine("ProduceRain");
		}
		else{
			StartCoroutine("ProduceRain");
		}
		}

}
