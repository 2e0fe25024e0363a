/*
 * Finds the level before or after a given one in its package by level.num, returning null past
 * either end instead of indexing out of range.
 */
using PriveLio;
using Data;

public class LevelInfo
{
    public static Level NextLevel(Package package, Level level)
    {
        int next = level.num + 1;
        return next < package.levels.Length ? package.levels[next] : null;
    }

    public static Level PrevLevel(Package package, Level level)
    {
        int prev = level.num - 1;
        return 0 <= prev ? package.levels[prev] : null;
    }
}
