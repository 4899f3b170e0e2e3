/*
 * A pooled clock pickup. eatClock makes it rise and fade, plays its sound when sound is enabled
 * and adds Time seconds to the game timer. After two seconds, deleteComplite detaches it from its
 * parent and hands it back to ObjectPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Clock : Basic
{

    public AudioClip delete;
    AudioSource audiosource;

    /// <summary>
    /// The bonus seconds the clock gives, 2 at first.
    /// </summary>
    private int time = 2;
    public int Time { get { return time; } set { time = value; } }

    /// <summary>
    /// Resets movement and opacity but keeps the current Time value.
    /// </summary>
    public void reset()
    {
        move_function = move_None;
        Color co = GetComponent<SpriteRenderer>().color;
        co.a = 1f;
        GetComponent<SpriteRenderer>().color = co;
    }

    void Start()
    {
        init();

        // The AudioSource is added only here, so eatClock needs Start to have run first.
        audiosource = gameObject.AddComponent<AudioSource>();
        audiosource.playOnAwake = false;
        audiosource.loop = false;
    }

    public void eatClock()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        move_function = move_Up_Fadeout;
        if (SoundManager.current.isSound)
        {
            audiosource.clip = delete;
            audiosource.Play();
        }

        // The clock gives its time back as bonus seconds.
        GameManager.current.AddCurrTime(time);

        // StartCoroutine works only on an active, enabled component, so an inactive clock skips
        // the delayed return.
        if (isActiveAndEnabled)
        {
            StartCoroutine(deleteClock());
        }
    }

    public IEnumerator deleteClock()
    {
        yield return new WaitForSeconds(2f);
        deleteComplite();
    }

    public void deleteComplite()
    {
        move_function = move_None;

        Color co = GetComponent<SpriteRenderer>().color;
        co.a = 1f;
        GetComponent<SpriteRenderer>().color = co;

        transform.SetParent(null);

        ObjectPool.current.PoolObject(gameObject);
    }
}
