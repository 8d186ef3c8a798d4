using UnityEngine;

/// <summary>
/// Shuffles arrays and mirrors level matrices.
/// </summary>
public static class ArrayShuffle
{
    public static void Shuffle<T>(this T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T swap = array[i];
            array[i] = array[j];
            array[j] = swap;
        }
    }

    /// <summary>
    /// A copy with each row reversed (left and right swapped).
    /// </summary>
    public static int[][] FlipMatrixHorizontally(this int[][] matrix)
    {
        var flipped = new int[matrix.Length][];
        for (int y = 0; y < matrix.Length; y++)
        {
            flipped[y] = (int[])matrix[y].Clone();
            System.Array.Reverse(flipped[y]);
        }
        return flipped;
    }

    /// <summary>
    /// A copy with the rows in reverse order (top and bottom swapped).
    /// </summary>
    public static int[][] FlipMatrixVertically(this int[][] matrix)
    {
        var flipped = (int[][])matrix.Clone();
        System.Array.Reverse(flipped);
        return flipped;
    }
}
