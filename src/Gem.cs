/*
 * A pickup on the path. When eaten, it switches to move_Up_Fadeout, optionally plays a sound, adds
 * money to BoxMap's gem count and time to GameManager, and returns to ObjectPool after two
 * seconds. reset and deleteComplite restore full opacity so a reused gem is visible again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gem : Basic
{
    public int time = 0;
	public int Money { get { return money;} set { money = value; } }
	public int money = 1;
    public AudioClip delete;
    private AudioSource audiosource;

    public void reset()
    {
        move_function = move_None;
        Color alpha = GetComponent<SpriteRenderer>().color;
        alpha.a = 1;
        GetComponent<SpriteRenderer>().color = alpha;
    }

    void Start()
    {
        init();
        audiosource = gameObject.AddComponent<AudioSource>();
        audiosource.playOnAwake = false;
        audiosource.loop = false;
    }

    public void eatGem()
    {
        // Gems that are not active in the hierarchy, such as those parked in the pool, are
        // ignored.
        if (!gameObject.activeInHierarchy)
            return;
        move_function = move_Up_Fadeout;
        if (SoundManager.current.isSound)
        {
            audiosource.clip = delete;
            audiosource.Play();
        }
        if (money != 0)
        {
            BoxMap.current.GemCount += money;
        }
        // time is the bonus in seconds. AddCurrTime rewinds elapsed time, and only during a
        // running round.
        if (time != 0)
        {
            GameManager.current.AddCurrTime(time);
        }
        if (isActiveAndEnabled)
        {
            StartCoroutine(deleteGem());
        }
    }

    public IEnumerator deleteGem()
    {
        yield return new WaitForSeconds(2f);
        deleteComplite();
    }



    /*삭제 끝나는 콜백 함수 */
    public void deleteComplite()
    {
        move_function = move_None;
        Color alpha = GetComponent<SpriteRenderer>().color;
        alpha.a = 1;
        GetComponent<SpriteRenderer>().color = alpha;
        // Detaching before pooling lets PoolObject reparent the gem under the pool container.
        transform.SetParent(null);
        ObjectPool.current.PoolObject(gameObject);
    }

}
