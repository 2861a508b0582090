/*
 * On enable with a non-empty NextScene, loads that scene asynchronously with activation held.
 * Activation is allowed once progress reaches 0.9. Update spins image at 400 degrees per second
 * times direction.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public string NextScene;
    AsyncOperation async;
	public int direction = 1;
	public Transform image;
    private void OnEnable()
    {
        if (NextScene.Length > 0)
        {
            StartCoroutine(loadCoroutine());
        }
    }

    IEnumerator loadCoroutine()
    {
		async = SceneManager.LoadSceneAsync(NextScene);
		async.allowSceneActivation = false;

		while (!async.isDone) {
			// While activation is held, progress stops at 0.9, so this is the point where loading
			// has finished.
			if (async.progress >= 0.9f) {
				yield return new WaitForSeconds (0.1f);
				async.allowSceneActivation = true;
			}

			yield return new WaitForSeconds(0.1f);
		}	
    }

	void Update()
	{
		this.image.transform.rotation *= (Quaternion.Euler(Vector3.forward * Time.deltaTime * 400.0f * direction));
	}
}
