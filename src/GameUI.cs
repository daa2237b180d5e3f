/*
 * Escape toggles a pause panel. While it is shown, Y quits the application and N hides it again.
 * Only the panel and these keys are affected.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameUI : MonoBehaviour {
    private bool pausing;
    public GameObject PausePanel;

    void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			pausing = !pausing;
			PausePanel.SetActive(pausing);
		}
		if (pausing)
		{
			if (Input.GetKeyDown(KeyCode.Y))
			{
				Application.Quit();
			}
			if (Input.GetKeyDown(KeyCode.N))
			{
				pausing = !pausing;
				PausePanel.SetActive(pausing);
			}
		}
    }
}
