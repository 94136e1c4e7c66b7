using System;
using System.IO;
using UnityEngine;

// Each test starts from an empty engine with the shipped resources and a fresh persistent folder.
public static class World {
	public static readonly string Root = Launcher.FindRoot();

	public static void Reset() {
		Engine.Reset();
		Engine.ResourcesFolder = Path.Combine(Root, "Resources");
		Engine.StreamingAssetsPath = Path.Combine(Root, "Resources/StreamingAssets");
		Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Engine.PersistentDataPath);
	}
}
