using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A fresh working directory for a test, since the game writes Data/*.check.txt, Output/ and
/// PlayerPrefs.txt beside itself; the engine stand-in is reset on the way in and out.
/// </summary>
public class ScratchDirectory : IDisposable
{
    protected readonly string previousDirectory = Directory.GetCurrentDirectory();
    protected readonly string workDirectory = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public ScratchDirectory()
    {
        Host.Reset();
        Directory.CreateDirectory(Path.Combine(workDirectory, "Data"));
        Directory.SetCurrentDirectory(workDirectory);
    }

    public virtual void Dispose()
    {
        Host.Reset();
        Directory.SetCurrentDirectory(previousDirectory);
        Directory.Delete(workDirectory, true);
    }
}
