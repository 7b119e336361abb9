/*
 * Animates the player object from the stored origin to end over the grid's shift duration, passing
 * on any handlers of this command's end event.
 */
using UnityEngine;
using System;
using MEC;

public class MovePlayerCmd : Command {
    private Vector3 origin;
    private Vector3 end;

    public event Action animationEndedEvent;


    public MovePlayerCmd(Vector3 origin, Vector3 end) {
        this.origin = origin;
        this.end = end;
    }


    public override void Execute()
    {
        MoveObject(Grid.PlayerObject,
                origin,
                end,
                Grid.instance.m_ShiftAnimDuration, 
            animationEndedEvent);
    }
}
