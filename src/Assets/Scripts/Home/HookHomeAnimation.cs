/*
 * Public hook that, when root is set, takes the HomeController on root and asks it to go to the
 * play-game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class HookHomeAnimation : MonoBehaviour
{
    [SerializeField]
    public GameObject root;

	public void EndLottoAnimation(){
		Debug.Log("end anim hogehoge!!");
        if (root != null)
        {
            HomeController con = root.GetComponent<HomeController>();
            con.GoToPlayGameScene();
        }
	}
}
