/*
 * Forwards a pointer click on this object to the controller's WakuClickAction, passing the
 * configured target object and selectedPuzzleId unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CollectionContentButtonEvent : MonoBehaviour, IPointerClickHandler
{
    public CollectionController controller;
    public GameObject target;
    public string selectedPuzzleId;
 
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("OnPointerClick");
        this.controller.WakuClickAction (this.target, this.selectedPuzzleId);
    }
}
