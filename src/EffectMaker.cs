/*
 * Pools the particle systems under the child "hit" and replays the first stopped one at the
 * requested position, using the material indexed by the eHitEffect value; if all of them are
 * playing, the request is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectMaker : MonoBehaviour
{
	private Transform hit;

	public Material[] effectMats;

	private List<ParticleSystem> hitEffects = new List<ParticleSystem>();
    // Start is called before the first frame update
    void Start()
    {
		hit = transform.Find("hit");

		for(int i = 0; i < hit.childCount; ++i)
		{
			hitEffects.Add(hit.GetChild(i).GetComponent<ParticleSystem>());
			hitEffects[i].Stop();
		}
    }	

	public void ShowHitEffect(Vector2 _pos, eHitEffect hitEffect)
	{
		for (int i = 0; i < hitEffects.Count; ++i)
		{
			if (hitEffects[i] && hitEffects[i].isStopped)
			{
				//색변경
				hitEffects[i].GetComponent<ParticleSystemRenderer>().material = effectMats[(int)hitEffect];
				//위치이동
				hitEffects[i].transform.position = _pos;
				hitEffects[i].Play();				
				break;
			}
		}
	}
}
