/*
 * Toggles platform collision under a colour wave. Each frame, every Platform-tagged object whose
 * box collider lies fully inside this object's polygon-collider bounds gets its BoxCollider2D
 * enabled only when its sprite differs from PlatformSprite.
 */
using UnityEngine;

public partial class ColorWave : MonoBehaviour {

  private PolygonCollider2D MyCollider;
  private GameObject[] Platforms;
  public Sprite PlatformSprite;

  void Start() {
		MyCollider = GetComponent<PolygonCollider2D>();
		// Platforms are looked up once, so objects tagged later are not checked.
		Platforms = GameObject.FindGameObjectsWithTag("Platform");
    }

    void Update() {
		foreach (GameObject platform in Platforms)
		{
			BoxCollider2D pCollider = platform.GetComponent<BoxCollider2D>();
			// Both corners must lie in the axis-aligned bounds, so partly covered platforms are
			// left unchanged.
			if (MyCollider.bounds.Contains(pCollider.bounds.min) && MyCollider.bounds.Contains(pCollider.bounds.max))
			{
				platform.GetComponent<BoxCollider2D>().enabled = platform.GetComponent<SpriteRenderer>().sprite != PlatformSprite;
			}
		}
    }
}
