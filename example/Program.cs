// The start: builds the scene and plays it from commands on standard input (see README).
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var scene = GameScene.Build();
        new Host(scene, System.Console.Out).Run(System.Console.In);
    }
}
