/*
 * Recycles pixel objects. setItem parks an object off-screen under self and queues it. getItem
 * hands the oldest one back under parent, and makes a new child from the pixel prefab when the
 * queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

	public GameObject pixel;
	public GameObject parent;
	public Transform self;

	List<GameObject> pixelList = new List<GameObject>();

	void Awake(){
		// Registers itself in Vars.pool and survives scene loads.
		Vars.pool = GetComponent<ObjectPool>();
		DontDestroyOnLoad (this.gameObject);
	}

	public void init(){
		Debug.Log("pixelList : " + pixelList.Count);
		// Forgets the queued objects without destroying them.
		pixelList.Clear ();
	}

	GameObject createPixel(){
		GameObject obj = NGUITools.AddChild (parent, pixel);
		obj.transform.localPosition = new Vector3(1000f, 0, 0);
		return obj;

	}

	public void setItem(GameObject item){
		item.transform.localPosition = new Vector3(1000f, 0, 0);
		item.transform.parent = self;
		pixelList.Add (item);
	}

	public GameObject getItem(){
		if (pixelList.Count == 0) {
			pixelList.Add(createPixel());
		}

		GameObject temp = pixelList [0];
		pixelList.RemoveAt (0);
		temp.transform.parent = parent.transform;
		return temp;
	}
	
}
