/*
 * Shows the logo object, waits four seconds, then loads the scene named IntroScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashManager : MonoBehaviour {

    public GameObject CompanyLogo;

    // Use this for initialization
    IEnumerator Start () {
        CompanyLogo.SetActive( true );
        yield return new WaitForSeconds( 4f );
        SceneManager.LoadScene("IntroScene");
    }
}
