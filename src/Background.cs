/*
 * Shows colour waves spreading from a player on the shared background. Each wave is a spawned copy
 * of the Red, Yellow or Blue prefab placed at the caller's position and drawn above every live
 * wave. Its collider ignores both players' box colliders. Update polls each live wave, and once
 * its Animation stops, the wave's sprite becomes the background's own sprite and the copy is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Background : MonoBehaviour {

	/// <summary>
	/// Live wave copies, kept in spawn order; Update prunes entries whose Animation has stopped.
	/// </summary>
	private List<GameObject> ColorObjs;
	public GameObject Red;
	public GameObject Yellow;
	public GameObject Blue;
	public GameObject Player1;
	public GameObject Player2;

	public Background()
	{
		ColorObjs = new List<GameObject>();
	}

	public void SetRed(Transform owner)
	{
		SetColor(Red, owner);
	}

	public void SetYellow(Transform owner)
	{
		SetColor(Yellow, owner);
	}

	public void SetBlue(Transform owner)
	{
		SetColor(Blue, owner);
	}

	void SetColor(GameObject colorType, Transform owner)
	{
		GameObject obj = Instantiate(colorType);

		// Starting at 1 and taking the highest live order puts each new wave on top. With no waves
		// it gets 2; with orders 2 and 5 it gets 6.
		int newOrder = 1;
		foreach (GameObject col in ColorObjs)
		{
			SpriteRenderer renderer = col.GetComponent<SpriteRenderer>();
			if (renderer.sortingOrder > newOrder)
			{
				newOrder = renderer.sortingOrder;
			}
		}

		obj.transform.position = owner.transform.position;
		SpriteRenderer objRenderer = obj.GetComponent<SpriteRenderer>();
		objRenderer.sortingOrder = newOrder + 1;

		Physics2D.IgnoreCollision(obj.GetComponent<PolygonCollider2D>(), Player1.GetComponent<BoxCollider2D>());
		Physics2D.IgnoreCollision(obj.GetComponent<PolygonCollider2D>(), Player2.GetComponent<BoxCollider2D>());
		ColorObjs.Add(obj);
	}
    void Update() {
		// Finished waves are collected first because removing from ColorObjs while iterating it
		// would throw. The list is only allocated when something finishes.
		List<GameObject> removeObjs = null;
		foreach(GameObject obj in ColorObjs)
		{
			if (!obj.GetComponent<Animation>().isPlaying){
				if (removeObjs == null)
				{
					removeObjs = new List<GameObject>();
				}
				removeObjs.Add(obj);
			}
		}
		if (removeObjs != null)
		{
			foreach(GameObject obj in removeObjs)
			{
				// When several finish in one frame, the last one in list order sets the final
				// background sprite.
				GetComponent<SpriteRenderer>().sprite = obj.GetComponent<SpriteRenderer>().sprite;
				ColorObjs.Remove(obj);
				Destroy(obj);
			}
		}
    }
}
