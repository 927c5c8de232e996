/*
 * Plays a credit sequence while sceneToLoad loads in the background. The new scene activates only
 * once loading reaches 0.9 and the first AnimationTrigger's flag is set. After that, the loader
 * waits for the second flag, fades both animators out, restores timeScale and unblocks the pause
 * menu. Objects in objectsToPreserve are marked to survive the scene change before loading starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public Animator creditAnimator;
    public Animator preCreditAnimator;
    public AnimationTrigger[] creditTriggers;
    public string sceneToLoad;
    public GameObject[] objectsToPreserve;

    void Start()
    {
        PreserveObjects();
        StartCoroutine(LoadAsyncScene());
    }

    IEnumerator LoadAsyncScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad);

        asyncLoad.allowSceneActivation = false; // Prevent scene activation until ready

        // Wait until the operation is complete
        while (!asyncLoad.isDone)
        {
            // While activation is held back, Unity keeps progress at 0.9, so isDone stays false
            // until this branch allows activation.
            if (asyncLoad.progress >= 0.9f && creditTriggers[0].animBool) // Scene has loaded
            {
                asyncLoad.allowSceneActivation = true; // Activate the scene
                creditAnimator.SetTrigger("Loaded");
            }

            yield return null;
        }

        while (!creditTriggers[1].animBool)
        {
            yield return null;
        }

        preCreditAnimator.SetTrigger("Fade Out");
        creditAnimator.SetTrigger("Fade Out");

        Time.timeScale = 1;
        GameObject.Find("Pause Menu").GetComponent<PauseMenu>().introPreventingPause = false;
    }

    void PreserveObjects()
    {
        foreach (GameObject gameObject in objectsToPreserve)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
