/*
 * Animated title screen. Time is slowed to a fifth, and at random short intervals a wave of a
 * colour different from the last is spawned at this object's position. Finished waves hand their
 * sprite to this object as in the in-game background. Any key restores normal time and loads build
 * index 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class MainMenu : MonoBehaviour {
	private List<GameObject> ColorObjs;
	public GameObject Red;
	public GameObject Yellow;
	public GameObject Blue;
	private float nextWaveTime;
	private int lastColor;

	public MainMenu()
	{
		ColorObjs = new List<GameObject>();
	}

	void Start()
	{
		// Time.time is scaled too, so the 0.01–0.1 s wave interval lasts about 0.05–0.5 real
		// seconds.
		Time.timeScale = 0.2f;
	}

	/// <summary>
	/// Same layering as the in-game background: the new copy's sorting order is one above the
	/// highest live wave, minimum 2. It has no collision handling.
	/// </summary>
	void SetColor(GameObject colorType)
	{
		GameObject obj = Instantiate(colorType);

		int newOrder = 1;
		foreach (GameObject col in ColorObjs)
		{
			SpriteRenderer renderer = col.GetComponent<SpriteRenderer>();
			if (renderer.sortingOrder > newOrder)
			{
				newOrder = renderer.sortingOrder;
			}
		}

		obj.transform.position = transform.position;
		SpriteRenderer objRenderer = obj.GetComponent<SpriteRenderer>();
		objRenderer.sortingOrder = newOrder + 1;

		ColorObjs.Add(obj);
	}

	void Update (){
		// Finished waves are gathered before removal so ColorObjs isn't modified during iteration.
		// The last one processed sets the menu's sprite.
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
				GetComponent<SpriteRenderer>().sprite = obj.GetComponent<SpriteRenderer>().sprite;
				ColorObjs.Remove(obj);
				Destroy(obj);
			}
		}

		if (nextWaveTime <= Time.time)
		{
			nextWaveTime = Time.time + Random.Range(0.01f, 0.1f);

			int newColorType = 0;
			do
			{
				// The int overload excludes 3, giving 0, 1 or 2. Rerolling on repeats means
				// lastColor's default of 0 keeps the first wave from being Blue.
				newColorType = Random.Range(0, 3);
			} while (newColorType==lastColor);
			lastColor = newColorType;

			switch(newColorType)
			{
				case 0:
				{
					SetColor(Blue);
					break;
				}
				case 1:
				{
					SetColor(Red);
					break;
				}
				case 2:
				{
					SetColor(Yellow);
					break;
				}
			}
		}
		if (Input.anyKeyDown)
		{
			// timeScale persists across scene loads, so it is reset before leaving.
			Time.timeScale = 1.0f;
			SceneManager.LoadScene(1);
		}
	}
}
