using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a new scene as the example builds it, with its data in an empty folder.</summary>
public abstract class SceneTest {
    protected readonly string dataDir = Directory.CreateTempSubdirectory().FullName;
    protected readonly Scene scene;

    protected SceneTest() {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Engine.Reset();
        scene = new Scene();
    }
}
