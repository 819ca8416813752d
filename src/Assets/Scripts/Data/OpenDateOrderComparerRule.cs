/*
 * Sorts NewsData newest first: a later open date returns -1 so it comes before an earlier one, and
 * equal dates return 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OpenDateOrderComparerRule : IComparer<NewsData> {

	public int Compare (NewsData x, NewsData y)
	{
		System.DateTime xOpenDate = x.GetOpenDate ();
		System.DateTime yOpenDate = y.GetOpenDate ();

		if (xOpenDate > yOpenDate) {
			//降順
			return (-1);
		} else if (xOpenDate < yOpenDate) {
			//昇順
			return (1);
		}
		return (0);
	}
}
