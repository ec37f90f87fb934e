/*
 * Draws one texture full-screen for 2.5 seconds, then a second texture for 2.5 seconds, and then
 * loads build scene index 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    public Texture splashTexture;
    public Texture titleTexture;
    IEnumerator Splash()
    {
	Debug.Log("Splash");
        yield return new WaitForSeconds(2.5f);
        // OnGUI draws whatever this field holds on every pass, so reassigning it swaps the picture
        // on screen.
        splashTexture = titleTexture;
        yield return new WaitForSeconds(2.5f);
	  SceneManager.LoadScene(1);
	}

    void Start()
    {
        StartCoroutine(Splash());
    }

    void Update()
    {

    }

    void OnGUI()
    {
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), splashTexture);
    }
}
