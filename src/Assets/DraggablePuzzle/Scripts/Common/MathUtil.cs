/*
 * Truncates toward zero at a given decimal place, so ToRoundDown(-1.239, 2) scales to -123.9,
 * truncates to -123 and returns -1.23.
 */
using System;

//
// 数値のユーティリティ
//
public static class MathUtil
{
    // 小数点以下digits桁より下を切り捨てる(0に向かって)
    public static double ToRoundDown(double value, int digits)
    {
        double scale = Math.Pow(10, digits);
        return Math.Truncate(value * scale) / scale;
    }
}
