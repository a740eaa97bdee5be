// The example host: loads the game's scene and plays it from commands typed on standard input (see README).
using System;
using UnityEngine;

Scene.Load();
string line;
while (!Engine.Quitting && (line = Console.ReadLine()) != null)
{
    Scene.Run(line);
}
