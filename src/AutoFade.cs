using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Scene change with a fade in game time: alpha 0->1 over fadeOutTime, load the scene, 1->0 over
/// fadeInTime. The fade colour and alpha are kept, nothing draws them. A LoadLevel during a fade
/// is ignored.
/// </summary>
public class AutoFade : MonoBehaviour
{
    private static AutoFade instance;
    public Color color;
    public float alpha;

    public static void LoadLevel(string scene, float fadeOutTime, float fadeInTime, Color color)
    {
        if (instance != null)
        {
            return;
        }
        GameObject g = new GameObject("AutoFade");
        DontDestroyOnLoad(g);
        instance = g.AddComponent<AutoFade>();
        instance.color = color;
        instance.StartCoroutine(instance.Fade(scene, fadeOutTime, fadeInTime));
    }

    IEnumerator Fade(string scene, float fadeOutTime, float fadeInTime)
    {
        for (float t = 0f; t < fadeOutTime; t += Time.deltaTime)
        {
            alpha = t / fadeOutTime;
            yield return null;
        }
        alpha = 1f;
        SceneManager.LoadScene(scene);
        yield return null;
        for (float t = 0f; t < fadeInTime; t += Time.deltaTime)
        {
            alpha = 1f - t / fadeInTime;
            yield return null;
        }
        alpha = 0f;
        instance = null;
        Destroy(gameObject);
    }
}
