// Stand-ins for the store services (not rebuilt): the review request and the music check.
using UnityEngine;

public class ReviewManager
{
    public static readonly ReviewManager Instance = new ReviewManager();

    public void RequestReview()
    {
        Debug.Log("[Store] RequestReview");
    }
}

public static class USndPlugin
{
    /// <summary>Whether another app plays music: none does here.</summary>
    public static bool IsMusicPlaying() { return false; }
}
