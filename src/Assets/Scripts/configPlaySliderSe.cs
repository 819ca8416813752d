/*
 * Plays the select sound effect when the SE slider handler runs.
 */
using UnityEngine;

public class configPlaySliderSe : MonoBehaviour {

    public void onSliderSe() {
        soundManager.instance.Play("SE_SELECT");
    }

}
