using System;

/// <summary>
/// The start: a typed line clicks the active Button or Toggle of that name or Text; "wait S" runs S
/// seconds of frames. With the argument "terr" the expedition is in the terr scene.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var scene = Scene.Build(Array.IndexOf(args, "terr") >= 0);
        Console.WriteLine(string.Join("\n", scene.Texts()));
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (!scene.Type(line.Trim()))
            {
                Console.WriteLine("没有这个按钮：" + line);
            }
            Console.WriteLine("----\n" + string.Join("\n", scene.Texts()));
        }
    }
}
