/*
 * Build step: writes the assets the game reads at run time from what the build made.
 * args[0] = the Assets folder, args[1] = the built HotfixScript.dll.
 */
using System;

static class Program
{
    static void Main(string[] args)
    {
        ConfigBuild.Run(args[0]);
        HotfixPack.Run(args[0], args[1]);
        Console.WriteLine("AssetBuild: assets written to " + args[0]);
    }
}
