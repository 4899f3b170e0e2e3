/*
 * Pre-instantiates prefabs in Awake and hands out reusable copies matched by name. Each prefab
 * index owns a list of parked, inactive instances. GetObject takes from that list or, if allowed,
 * instantiates a fresh copy, and PoolObject parks an object back. dictionary_objects maps each
 * prefab name to the prefab itself for lookups such as character sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour {

    public static ObjectPool current;
    public GameObject[] prefabs;
    public List<GameObject>[] pooledObjects;
    public Dictionary<string, GameObject> dictionary_objects;
    public int[] amountToBuffer;
    public int defaultBufferAmount = 5;
    public bool canGrow = true;
    private GameObject containerObject;
    private AudioSource audiosource;

    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Destroy(gameObject);
        }


        /*객체에 대한 경우*/
        containerObject = new GameObject("ObjectPool");
        // pooledObjects runs parallel to prefabs: list i holds the idle copies of prefabs[i].
        pooledObjects = new List<GameObject>[prefabs.Length];
        dictionary_objects = new Dictionary<string, GameObject>();

        int i = 0;
        foreach (GameObject go in prefabs)
        {
            pooledObjects[i] = new List<GameObject>();

            int bufferAmount;
            // The buffer size comes from amountToBuffer at the same index, otherwise from
            // defaultBufferAmount. A prefab named "Box" always gets 50.
            if (i < amountToBuffer.Length)
                bufferAmount = amountToBuffer[i];
            else
                bufferAmount = defaultBufferAmount;
            // Block 50개 생산
			if (go.name.Equals ("Box")) {
				bufferAmount = 50;
			}
            for (int j = 0; j < bufferAmount; j++)
            {
                GameObject obj = Instantiate(go) as GameObject;
                // Copies keep the prefab's name without "(Clone)" because every pool lookup
                // matches by name.
                obj.name = go.name;
                /*객체 풀에 대한 해당 변수에 넣기*/
                PoolObject(obj);

            }
            // Prefab names must be unique, since Dictionary.Add throws on a repeated key.
            dictionary_objects.Add(go.name, go);
            i++;
        }
    }

    /*오브젝트 하나를 떼다 씀.*/
    public GameObject GetObject(GameObject objectType)
    {

        /*객체 풀에 가지고 오기*/
        for (int i = 0; i < prefabs.Length; i++)
        {
            GameObject prefab = prefabs[i];
            if (prefab.name == objectType.name)
            {
                // 예비분이 존재할 경우에는. 
                if (pooledObjects[i].Count > 0)
                {
                    // The returned object is still inactive and at the parking position, so the
                    // caller activates and places it.
                    GameObject pooledObject = pooledObjects[i][0];
                    pooledObjects[i].RemoveAt(0);
                    pooledObject.transform.parent = null;
                    return pooledObject;
                }
                else if (canGrow)
                {
                    Debug.Log("pool grew when requesting: " + objectType +
                        ". consider expanding default size.");
                    // A grown object is active and is not tracked until it is passed to
                    // PoolObject.
                    GameObject go = Instantiate(prefabs[i]) as GameObject;
                    go.name = prefabs[i].name;
                    return go;
                }
                else
                {
                    break;
                }
            }
        }
        return null;
    }
    
    public void PoolObject(GameObject obj)
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            // An object whose name matches no prefab is left untouched.
            if (prefabs[i].name == obj.name)
            {

                obj.SetActive(false);
                Vector3 temp = obj.transform.localPosition;
                // Parks the object beyond the bottom-left screen corner using integer half-screen
                // sizes. On a 1080 by 1920 screen with a 1-unit sprite, local x is -541 and y is
                // -961. The object must have a SpriteRenderer.
                temp.x = -Screen.width / 2 - obj.GetComponent<SpriteRenderer>().bounds.size.x;
                temp.y = -Screen.height / 2 - obj.GetComponent<SpriteRenderer>().bounds.size.y;
                obj.transform.localPosition = temp;
                obj.transform.SetParent(containerObject.transform);
                pooledObjects[i].Add(obj);
                return;
            }
        }
    }

}
