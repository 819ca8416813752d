/*
 * Singleton that changes scenes behind a full-screen black overlay, which it builds itself in
 * Awake. Change starts Fade, which raises the overlay's alpha over half the time, loads the scene,
 * and then lowers the alpha over the other half. isFading blocks new requests only until the load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//
// シーン遷移を行うクラス
// 画面を暗転(フェードアウト)させてからシーンを読み込み、読み込み後にフェードインする。
// フェードアウトとフェードインを合わせてfadeTime秒。
//
public class SceneNavigator : SingletonMonoBehaviour<SceneNavigator>
{
    private Image fadeImage;
    private bool isFading = false;

    protected override void Awake()
    {
        base.Awake();
        GameObject fadeObj = new GameObject("Fade");
        fadeObj.transform.SetParent(this.transform);
        fadeObj.AddComponent<Canvas>().sortingOrder = 100;
        this.fadeImage = fadeObj.AddComponent<Image>();
        this.fadeImage.color = Color.clear;
        fadeObj.SetActive(false);
    }

    // シーン遷移(fadeTime秒の半分で暗転して読み込み、残りの半分で明るくする)
    public void Change(string sceneName, float fadeTime = 0.3f)
    {
        // 暗転中(読み込み前)の遷移要求は受け付けない
        if (this.isFading)
        {
            return;
        }
        // A request that arrives during the fade-in stops it, and the new fade-out starts again
        // from alpha 0.
        StopAllCoroutines();
        StartCoroutine(this.Fade(sceneName, fadeTime));
    }

    private IEnumerator Fade(string sceneName, float fadeTime)
    {
        this.isFading = true;
        this.fadeImage.gameObject.SetActive(true);
        // With the default of 0.3 s each half is 0.15 s and alpha is t / 0.15; a fadeTime of 0
        // skips both loops, so no division runs.
        float half = fadeTime / 2f;
        for (float t = 0f; t < half; t += Time.deltaTime)
        {
            this.fadeImage.color = new Color(0f, 0f, 0f, t / half);
            yield return null;
        }
        this.fadeImage.color = Color.black;

        SceneManager.LoadScene(sceneName);
        yield return null;
        this.isFading = false;

        for (float t = 0f; t < half; t += Time.deltaTime)
        {
            this.fadeImage.color = new Color(0f, 0f, 0f, 1f - t / half);
            yield return null;
        }
        this.fadeImage.color = Color.clear;
        this.fadeImage.gameObject.SetActive(false);
    }
}
