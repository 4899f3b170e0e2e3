/*
 * A pooled path walker for BoxMap. Node is the path box it stands on, setState picks its sprite
 * from msprit by box type, and movement comes from the move_function delegate inherited from
 * Basic. dropCharacter plays the fall sound, switches to a fading fall and, after two seconds,
 * resets the character and returns it to ObjectPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : Basic
{
    public Sprite[] msprit;
    public AudioClip walk;
    public AudioClip character_sound;
    public AudioClip down;
    public int gem;

    /// <summary>
    /// Current sprite index; it starts at 1.
    /// </summary>
    private int mstate = 1;
    [SerializeField]
    private LinkedListNode<GameObject> mnode;
    public LinkedListNode<GameObject> Node
    {
        get { return mnode; }
        set { mnode = value; }
    }

    void Awake()
    {
        init();
        setState(1);
    }

    /// <summary>
    /// Restores walking movement, scale 0.3, full opacity and an empty node before the object is
    /// reused.
    /// </summary>
    public void reset()
    {
        move_function = move_Dest;

        Vector3 scale = new Vector3();
        scale.x = 0.3f;
        scale.y = 0.3f;
        transform.localScale = scale;

        Color co = GetComponent<SpriteRenderer>().color;
        co.a = 1f;
        GetComponent<SpriteRenderer>().color = co;


        mnode = null;
    }

    public void setState(int state)
    {
        // Leaves the sprite unchanged if either the requested slot or the current slot is empty.
        if(msprit[state] == null || msprit[mstate] == null)
        {
            return;
        }
        mstate = state;
        GetComponent<SpriteRenderer>().sprite = msprit[mstate];
    }

    public int getState()
    {
        return mstate;
    }

    void Start()
    {
    }

    public void dropCharacter(int sortordering)
    {
        SoundManager.current.playmusic(down);

        gameObject.GetComponent<SpriteRenderer>().sortingOrder = sortordering;
        move_function = move_Down_Fadeout2;
        StartCoroutine(deleteCharacter());
    }

    public IEnumerator deleteCharacter()
    {
        yield return new WaitForSeconds(2f);
        deleteComplite();
    }

    public void deleteComplite()
    {
        reset();
        move_function = move_None;
        ObjectPool.current.PoolObject(gameObject);
    }
}
