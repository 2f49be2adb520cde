using System;

public static class ArrayExtensions
{
    /// <summary>
    /// Runs the action on each element in turn, first to last.
    /// </summary>
    public static void ExecuteStepped<T>(this T[] array, Action<T> action)
    {
        for (int i = 0; i < array.Length; i++)
        {
            action(array[i]);
        }
    }
}
