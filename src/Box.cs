/*
 * A pooled tile built on Basic that shows one of several sprites by state and holds gem and
 * character references. dropBox sinks and fades it, then after two seconds clears its gem and
 * returns it to the ObjectPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Box : Basic {
    public int mtype;
    public int mstate;
    public Sprite[] msprit;

    GameObject gem;
    public GameObject Gem{
        get{
            return gem;
        }
        set{
            gem = value;
        }
    }

    GameObject character;

    public GameObject Character{
        get{
            return character;
        }
        set{
            character = value;
        }
    }

    public void setState(int state) {
        // The current state's sprite is checked too, so leaving a state whose slot is empty is
        // refused.
        if (msprit[state] == null || msprit[mstate] == null) {
            return;
        }
        mstate = state;
        GetComponent<SpriteRenderer>().sprite = msprit[mstate];
    }
    public int Type {
        get {
            return mtype;
        }
        set {
            mtype = value;
        }
    }
    void Awake() {
        init();
        setState(0);
    }

    public void reset() {
        gem = null;
        move_function = move_None;
    }
    // Use this for initialization
    void Start() {

    }

    public void dropBox() {
        move_function = move_Down_Fadeout;
        StartCoroutine(deleteBox());
    }

    public IEnumerator deleteBox() {
        yield return new WaitForSeconds(2.0f);
        deleteComplete();
    }

    public void deleteComplete() {
        move_function = move_None;
        Color color = GetComponent<SpriteRenderer>().color;

        // Alpha is restored to full before pooling so a reused box is visible again.
        color.a = 1f;
        GetComponent<SpriteRenderer>().color = color;
        if (gem != null) {
            Gem sgem = gem.GetComponent<Gem>();
            // The gem is notified before the reference is dropped, so a reused box starts empty.
            sgem.deleteComplite();
            gem = null;
        }
        GetComponent<SpriteRenderer>().color = color;


        ObjectPool.current.PoolObject(gameObject);
    }
}
