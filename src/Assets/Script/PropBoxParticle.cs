/*
 * Pooled burst effect. OnEnable puts the pentagram child back at its Awake position and plays the
 * effect. DestroySelf then stops the pentagram after one second and the main system one second
 * later, and despawns the object to the prefabs pool.
 */
using System.Collections;
using UnityEngine;

public class PropBoxParticle : MonoBehaviour
{
    Vector3[] paths;
    public ParticleSystem PentagramParticle;
    Vector3 InitPos;
    bool sourceEnable;

    public bool SourceEnable
    {
        get { return sourceEnable; }
        set { sourceEnable = value; }
    }

	void Awake ()
    {
        InitPos = PentagramParticle.transform.position;
	}
    void OnEnable()
    {
        PentagramParticle.transform.position = InitPos;
        particleSystem.Play();
        StartCoroutine(DestroySelf());
		SourceEnable = true;
    }

    IEnumerator DestroySelf()
    {
    	yield return new WaitForSeconds(1f);
    	PentagramParticle.Stop();
    	yield return new WaitForSeconds(1f);
    	particleSystem.Stop();
        AssembleModel.Instance.Despawn(transform, "prefabs");
    }
}
