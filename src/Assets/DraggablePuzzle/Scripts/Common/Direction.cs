// 十字キーの方向(テンキーの配置: 上8 下2 左4 右6)
public static class Direction
{
    public const int Up = 8;
    public const int Down = 2;
    public const int Left = 4;
    public const int Right = 6;
}
