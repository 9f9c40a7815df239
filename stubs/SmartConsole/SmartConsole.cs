// Stand-in for the SmartConsole asset (an in-game command console), written for this project: commands
// registered by name, and ExecuteLine for the host to hand it a typed line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SmartConsole
{
    public delegate void ConsoleCommandFunction(string parameters);

    static readonly Dictionary<string, (string help, ConsoleCommandFunction callback)> commands = new Dictionary<string, (string, ConsoleCommandFunction)>();

    /// <summary>Registers (or replaces) a command; its callback gets the whole typed line, command word included.</summary>
    public static void RegisterCommand(string name, string helpDescription, ConsoleCommandFunction callback) => commands[name] = (helpDescription, callback);

    /// <summary>Host hook: runs one typed line. The first word picks the command; "help" lists them.</summary>
    public static void ExecuteLine(string line)
    {
        line = (line ?? "").Trim();
        if (line.Length == 0) return;
        string word = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries)[0];
        if (commands.TryGetValue(word, out var command))
        {
            try { command.callback(line); }
            catch (Exception e) { Debug.LogException(e); }
        }
        else if (word == "help")
            foreach (var c in commands.OrderBy(c => c.Key, StringComparer.Ordinal)) Debug.Log($"{c.Key}: {c.Value.help}");
        else
            Debug.Log($"Unknown command: '{word}'");
    }

    internal static void Clear() => commands.Clear();
}
