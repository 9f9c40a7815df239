/*
 * Holds a static cheat flag that starts on in debug builds and in the editor. It can be toggled by
 * the "cheats" console command or by releasing C while left Control, Shift and Alt are held.
 * Turning cheats on logs each non-empty line of the instructions text.
 */
using UnityEngine;

public class CheatManager : SingletonBehaviour<CheatManager>
{
    public static bool cheatsEnabled { get; private set; }

    /// <summary>
    /// Static, so the starting value is set only once per run and a toggled state survives a later
    /// instance initializing.
    /// </summary>
    static bool hasInitialized = false;

    [TextArea(5, 10)]
    public string newLineSeparatedCheatInstructions;

    protected override void OnDestroying()
    {

    }

    protected override void OnEnabling()
    {

    }

    protected override void OnInitialize()
    {
        if(!hasInitialized)
        {
            hasInitialized = true;
            cheatsEnabled = (Debug.isDebugBuild || Application.isEditor);
        }
    }

    void Start()
    {
        SmartConsole.RegisterCommand("cheats", "toggle cheats in the game", ToggleCheats);
    }

    void ToggleCheats(string parameters)
    {
        cheatsEnabled = !cheatsEnabled;

        if(cheatsEnabled)
        {
            Debug.Log("Cheats enabled!");

            string[] instructions = this.newLineSeparatedCheatInstructions.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string i in instructions)
            {
                Debug.Log(i);
            }
        }
        else
        {
            Debug.Log("Cheats disabled!");
        }
    }

    void Update()
    {
        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyUp(KeyCode.C))
        {
            ToggleCheats("");
        }
    }
}
