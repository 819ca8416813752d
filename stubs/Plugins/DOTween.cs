// Stand-in for DOTween: the game's files only import its namespace.
namespace DG.Tweening
{
    /// <summary>
    /// Empty, unlike DOTween's own class, which holds static members such as Init and KillAll.
    /// </summary>
    public static class DOTween { }
}
