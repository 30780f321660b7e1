// Plays the game's part: builds one scene on the patched game, then runs one frame for each line typed.
using System;
using System.Threading;
using UnityEngine;

GameObject managers = new GameObject();
managers.AddComponent<InputManager>();
managers.AddComponent<ProgressionManager>();
managers.AddComponent<LevelManager>();
managers.AddComponent<SaveManager>();
PlayerController player = new GameObject().AddComponent<PlayerController>();
managers.AddComponent<PlayerManager>().Player = player;
Checkpoint checkpoint = new GameObject().AddComponent<Checkpoint>();
checkpoint.transform.position = new Vector2(10, 0);
BreakableCollision wall = new GameObject().AddComponent<BreakableCollision>();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ');
    // Only lines that are not commands reach the frame as typed input, so move, break and wait
    // frames run with an empty input string.
    string typed = "";
    if (words[0] == "move")
        player.transform.position = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
    else if (line == "break")
        wall.broken = true;
    else if (words[0] == "wait")
        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1])));
    else
        typed = line;
    // The checkpoint fires only when the player stands exactly on its position, as after move 10
    // 0, and then records that position and one save before the frame runs.
    if (player.transform.position == checkpoint.transform.position)
        checkpoint.SendMessage("OnTriggerStay2D", new Collider2D());
    Engine.Frame(typed);
    Vector2 at = player.transform.position;
    // One line per frame in this fixed shape, which the tests match by its start, by the saves
    // count and by the last word.
    Console.WriteLine($"player ({at.x}, {at.y}) saves {SaveManager.Saves} wall {(wall.broken ? "broken" : "whole")}");
}
