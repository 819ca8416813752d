/*
 * Loads the PlayGame scene by name through SceneManager when jampPlayGame is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class playGameTest : MonoBehaviour
{
    public void jampPlayGame()
    {
        SceneManager.LoadScene("PlayGame");
    }
}
