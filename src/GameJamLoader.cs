using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Loads sceneToLoad in the background and holds it until completionDelay seconds after the load
/// has reached 0.9.
/// </summary>
public class GameJamLoader : MonoBehaviour
{

	public string sceneToLoad;
	public float completionDelay;
	public UnityEngine.Events.UnityEvent ready;

	// Load level in background.
	private void Start()
	{
		StartCoroutine(LoadAsyncScene());
	}

	IEnumerator LoadAsyncScene()
	{
		float timer = 0f;
		// The Application loads the Scene in the background as the current Scene runs.
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad);

		// Wait until the asynchronous scene fully loads
		asyncLoad.allowSceneActivation = false;
		// isDone stays false while activation is held, so this loop keeps running until
		// allowSceneActivation is set.
		while (!asyncLoad.isDone)
		{


			// With activation held, progress stops at 0.9 and never reaches 1.
			if (asyncLoad.progress >= 0.9f)
			{

				// timer is still zero only on the first frame at 0.9, so ready fires once.
				if (timer == 0f)
				{
					ready.Invoke();
				}

				timer += Time.deltaTime;

				if (timer > completionDelay)
					asyncLoad.allowSceneActivation = true;
			}

			yield return null;
		}
	}
}
