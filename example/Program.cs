// The start: builds the scene and plays it from commands on standard input (see README);
// with the argument "weapons", the weapons kit's demo instead.
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "weapons")
        {
            new WeaponsDemo(System.Console.Out).Run(System.Console.In);
            return;
        }
        var scene = GameScene.Build();
        new Host(scene, System.Console.Out).Run(System.Console.In);
    }
}
