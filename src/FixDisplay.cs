/*
 * Keeps the camera's view at 16:9 by shrinking its viewport rectangle and centring it, giving
 * letterbox or pillarbox bands. The bands are then cleared to black before culling.
 */
using UnityEngine;

public partial class FixDisplay : MonoBehaviour {

	/// <summary>
	/// Last screen size handled; RescaleCamera returns early while it matches.
	/// </summary>
	private int ScreenSizeX;
	private int ScreenSizeY;

	void RescaleCamera() {		
		if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY) {
			return;
		}

		float targetaspect = 16.0f / 9.0f;
 
		float windowaspect = (float)Screen.width / Screen.height;
		// Below 1 the window is narrower than 16:9. A 4:3 window gives 1.333/1.778 = 0.75, so
		// height 0.75 with y = 0.125.
		float scaleheight = windowaspect / targetaspect;
		
		Camera camera = GetComponent<Camera>();
 
		if (scaleheight < 1.0f) {  
			Rect rect = camera.rect;
 
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			
			camera.rect = rect;
		} else {
			// A 21:9 window gives scaleheight 1.3125, so width ≈ 0.762 and x ≈ 0.119.
			float scalewidth = 1.0f / scaleheight;
 
			Rect rect = camera.rect;

			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			
			camera.rect = rect;
		}

		ScreenSizeX = Screen.width;
		ScreenSizeY = Screen.height;
	}
	
	//黒バンドを単なる黒で描く
	void OnPreCull()
	{
		// Skipped in the editor; it uses Camera.main rather than this component's camera.
		if (Application.isEditor)
			return;
 
		Rect originalRect = Camera.main.rect;  //単に今の状態を，一回どっかに保存してるだけの処理
		Rect fullScreenRect = new Rect(0f, 0f, 1f, 1f);  //フルスクリーン
		Camera.main.rect = fullScreenRect;  //とにかくフルスクリーンにする
		GL.Clear(true, true, Color.black);
		Camera.main.rect = originalRect;  //画面全体を「黒」でクリアしたら，大きさを収める処理
	}

	void Start () {
		RescaleCamera();
	}

	void Update () {
		RescaleCamera();
	}
}
