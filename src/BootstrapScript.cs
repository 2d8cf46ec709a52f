/*
 * Splash-scene loader: after 2.5 real seconds it fades in the level start screen, fades the logo
 * out over 0.5 s and then loads the next scene.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootstrapScript : MonoBehaviour
{

    void Start()
    {
        PlayerPrefs.SetInt("LEVEL_CHANGE_BY_BUTTON", 1);
        StartCoroutine(StartNewLevelCO());
    }

    private IEnumerator StartNewLevelCO()
    {
        yield return new WaitForSecondsRealtime(2.5f);//Initial loading time
        UILevelStartScreen.Get().FadeIn();
        FindObjectOfType<HamsterLogoScript>().transform.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(() =>
        {
            StartNextLevel();
        });
    }

    void StartNextLevel()
    {
        // Time is frozen and all tweens are killed before the load, so nothing from this scene
        // keeps animating.
        Time.timeScale = 0;
        DOTween.KillAll(false);

        int nextScene = SceneManager.GetActiveScene().buildIndex + 1;
        // A stored last_level above zero takes precedence over the next build index.
        if (PlayerPrefs.GetInt("last_level") > 0)
        {
            nextScene = PlayerPrefs.GetInt("last_level");
        }
        SceneManager.LoadScene(nextScene);//Load the next scene defined in the Build Settings
    }

    // Update is called once per frame
    void Update()
    {

    }
}
