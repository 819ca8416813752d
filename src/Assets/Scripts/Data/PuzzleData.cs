/*
 * Holds a puzzle ID, its slot and three flags as a serializable record; ResetFlag sets all three
 * flags to false at once.
 */
using UnityEngine;
using System;

[Serializable]
public class PuzzleData {
	public string puzzleId;
	public SlotType slotNo;
	public bool playFlag;
	public bool fromCollectionFlag;
	public bool tutorialFlag;


	public PuzzleData(){
	}

	public void ResetFlag()
	{
		playFlag = false;
		fromCollectionFlag = false;
		tutorialFlag = false;
	}
}
