/*
 * At start, scrolls the dropdown list so the selected entry is near view: value 3 among 10 Content
 * children gives 0.7.
 */
using UnityEngine;
using UnityEngine.UI;

public class debugDropdownScrollRect : MonoBehaviour{
    public Dropdown dropdown;

    void Start(){
        var scrollRect = this.GetComponentInChildren<ScrollRect>();
        scrollRect.verticalNormalizedPosition = 1.0f - (float)dropdown.value / (float)this.transform.Find("Viewport").Find("Content").childCount;
    }

    public void OnInitializePotentialDrag(){
    }
}
