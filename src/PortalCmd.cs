using System;
using UnityEngine;

/// <summary>
/// Carries the walker to the exit cell; animationEndedEvent is raised once it is there.
/// </summary>
public class PortalCmd : Command {
    public event Action animationEndedEvent;

    private GridCell m_Exit;

    public PortalCmd(GridCell exit) {
        m_Exit = exit;
    }

    public override void Execute()
    {
        MoveObject(Grid.PlayerObject,
                Grid.PlayerObject.transform.position,
                m_Exit.transform.position - Vector3.forward,
                Grid.instance.m_ShiftAnimDuration,
            animationEndedEvent);
    }
}
