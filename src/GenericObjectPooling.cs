/*
 * Keeps a list of inactive instances for each prefab in objectToPool, created in Start, and hands
 * out any inactive one on request. When allowGrow is set and none is free, it creates another
 * instance. The static instance refers to whichever pool ran Awake last.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenericObjectPooling : MonoBehaviour {
	// good for singular game object

	public static GenericObjectPooling instance;
	public List<GameObject> objectToPool;
	List<GameObject>[] pooledList;
	public int[] pooledAmount;
	public bool allowGrow = true;
	
	void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	void Start () {
		this.pooledList = new List<GameObject>[objectToPool.Count];
		for(int i = 0; i < this.objectToPool.Count; i++)
		{
			pooledList[i] = new List<GameObject>();

			// pooledAmount is read by the same index, so it needs at least as many entries as
			// objectToPool.
			for(int j = 0; j < pooledAmount[i]; j++)
			{
				GameObject go = GameObject.Instantiate(objectToPool[i]);
				go.SetActive(false);
				pooledList[i].Add(go);
			}
		}
	}

	public GameObject GetPooledObject(GameObject id_GO)
	{
		int index = -1;

		for(int i = 0; i < this.objectToPool.Count; i++)
		{
			if(id_GO.Equals(this.objectToPool[i]))
			{
				index = i;
				break;
			}
		}

		if(index.Equals(-1))
		{
			return null;
		}

		if(this.pooledList == null)
		{
			return null;
		}

		// Returned objects stay inactive; the caller activates them, which marks them as in use
		// until they are deactivated.
		for(int i = 0; i < pooledList[index].Count; i ++)
		{
			if(pooledList[index][i] != null && (!pooledList[index][i].activeInHierarchy))
			{
				return pooledList[index][i];
			}
		}
	if(allowGrow){
			GameObject go = GameObject.Instantiate(objectToPool[index]);
			go.SetActive(false);
			pooledList[index].Add(go);
			return go;
	}
		return null;
	}
	
}
