/*
 * Finds the neighbouring package in Data.Root's package array by package.index, returning null
 * past either end, so index must equal the package's array position.
 */
using PriveLio;
using Data;

public class PackageInfo
{
    public static Package NextPackage(Package package)
    {
        int next = package.index + 1;
        return next < Data.Root.Data.packages.Length ? Data.Root.Data.packages[next] : null;
    }

    public static Package PrevPackage(Package package)
    {
        int prev = package.index - 1;
        return 0 <= prev ? Data.Root.Data.packages[prev] : null;
    }
}
