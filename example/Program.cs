// Starts the game as Unity would: loads the main menu, then clicks each button named on the command
// line, runs 4 s of frames and prints what the menu shows.
using System;
using UnityEngine;

main_menu_scene.Load();
main_menu_scene.Print();
foreach (var click in args)
{
	Console.WriteLine("> " + click);
	if (!main_menu_scene.Click(click)) Console.WriteLine("no button " + click);
	if (Application.hasQuit)
	{
		Console.WriteLine("the application has quit");
		break;
	}
	Host.Run(4);
	main_menu_scene.Print();
}
