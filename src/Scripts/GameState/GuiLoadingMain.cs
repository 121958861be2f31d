/*
 * Shows a full-screen splash texture while the scene named Start loads asynchronously. Start loads
 * the image before starting the load coroutine, and OnGUI stretches the image over the whole
 * screen on every GUI pass.
 */
using UnityEngine;
using System.Collections;


public class GuiLoadingMain : MonoBehaviour {

	// backgroud
	private Texture imgBackground = null;
	private Texture imgBulletHole = null;

	private float loadingProgress = 0.0f;
	private AsyncOperation async;  
    private int maxBulletHoles = 5;

	// Use this for initialization
	void Start () {
	    LoadImages();
        StartCoroutine(LoadMainMenu());

	}
	
    void OnGUI() {
        // draw gui here
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), imgBackground);
    }

	// Use Unity's coroutine 
    private IEnumerator LoadMainMenu()
    {
        async = Application.LoadLevelAsync("Start");
        // Yielding the operation resumes this coroutine only after loading completes.
        yield return async;
	}

	private void LoadImages() {
	    imgBackground = (Texture2D)Resources.Load("Image960/KWSplashLandscape_960", typeof(Texture2D));
	}
	
}
