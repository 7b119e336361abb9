using System.Collections.Generic;

/// <summary>
/// Runs the game's commands and keeps the ones run since the last ClearList.
/// </summary>
public static class CmdManager {
    static readonly List<Command> s_Commands = new List<Command>();

    public static void ExecCommand(Command cmd)
    {
        s_Commands.Add(cmd);
        cmd.Execute();
    }

    public static void ClearList()
    {
        s_Commands.Clear();
    }
}
