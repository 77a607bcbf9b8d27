/*
 * Controls a map object that can be removed and reused. RemoveObj plays a sound and a random death
 * effect, then fades and shrinks the object, slows its body and deactivates it after 1.5 s.
 * ActiveObj cancels any pending fade or deactivation and restores color, scale and flags, so
 * MapCtrl can reuse it each round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnObjectCtrl : MonoBehaviour
{
    public AudioClip plungeSound;
    AudioSource _audioSource;
    public GameObject[] OnDeadAnimation;
    public bool isRemoving;
    public bool isDead;
    public float defaultScale;
    SpriteRenderer render;

    // Use this for initialization
    private void Awake()
    {
        isRemoving = false;
        isDead = false;
        _audioSource = Camera.main.GetComponent<AudioSource>();
        render = GetComponent<SpriteRenderer>();
        if (GetComponent<Animator>().enabled)
        {
            // Starts the animation at a random point so identical objects are out of step.
            GetComponent<Animator>().Play(0, -1, Random.Range(0f, 1f));
        }
        // Stored so that ActiveObj can restore the original size.
        defaultScale = transform.localScale.x;
    }

    //plungeSound재생을 위한 이벤트
    public void PlayPlungSound()
    {
        _audioSource.PlayOneShot(plungeSound);
    }

    public void ActiveObj()
    {
        // Stops a pending deactivation and any running ScaleDown from hiding the reused object.
        CancelInvoke("Deactive");
        StopAllCoroutines();
        render.color = Color.white;
        transform.Rotate(0, 0, Random.Range(0f, 360f));
        transform.localScale = new Vector3(defaultScale, defaultScale, defaultScale);
        isRemoving = false;
        isDead = false;
        this.gameObject.SetActive(true);
    }

    public void RemoveObj()
    {
        isDead = true;
        int rndindex = Random.Range(0, OnDeadAnimation.Length);
        // The sound and effect play only when the first slot holds an object, and the effect is
        // picked from all slots.
        if (OnDeadAnimation[0])
        {
            PlayPlungSound();
            Instantiate(OnDeadAnimation[rndindex], this.transform.position, Quaternion.identity);
        }
        isRemoving = true;
        StartCoroutine(ScaleDown());
        // Keeps 20% of the current speed and stops any spin.
        GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity * 0.2f;
        GetComponent<Rigidbody2D>().angularVelocity = 0;
        Invoke("Deactive", 1.5f);
    }

    public IEnumerator ScaleDown()
    {
        float growFactor = 0.15f;
        float alpha = 1f;
        Color tmpColor = Color.white;
        // Shrinks by 0.15 per second while alpha falls by 1 per second, so the sprite is fully
        // transparent after 1 s. A scale of 0.2 reaches zero after about 1.33 s.
        while (this.transform.localScale.x > 0.0f)
        {
            this.transform.localScale -= new Vector3(1, 1, 1) * Time.deltaTime * growFactor;
            alpha -= Time.deltaTime;
            tmpColor.a = alpha;
            render.color = tmpColor;
            yield return null;
        }
    }
    public void Deactive()
    {
        this.gameObject.SetActive(false);
    }
}
