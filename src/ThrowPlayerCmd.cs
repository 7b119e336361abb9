/*
 * Throws the player object a number of grid cells in one direction: the constructor fixes the
 * start and target positions, and Execute starts a coroutine that detaches the player and animates
 * the move.
 */
using UnityEngine;
using System.Collections;
using System;
using MEC;
using System.Collections.Generic;

public class ThrowPlayerCmd : Command {
    private Vector3 origin;
    private Vector3 end;

    public event Action animationEndedEvent;

    public const float THROW_DURATION = 0.35f;

    public ThrowPlayerCmd(GridCell selector, Sweeper.Directions direction, int noOfSteps)
    {
        
        // If the direction matches no case, the vector stays zero, so end equals origin.
        Vector3 directionVector=  Vector3.zero;
        float distance = 0f;
        switch (direction)
        {
            case Sweeper.Directions.Up:
                directionVector = Vector3.up;
                distance = Grid.instance.SpacingY;
                break;
            case Sweeper.Directions.Down:
                directionVector = -Vector3.up;
                distance = Grid.instance.SpacingY;
                break;
            case Sweeper.Directions.Left:
                directionVector = -Vector3.right;
                distance = Grid.instance.SpacingX;
                break;
            case Sweeper.Directions.Right:
                directionVector = Vector3.right;
                distance = Grid.instance.SpacingX;
                break;
        }

        origin = Grid.PlayerObject.transform.position;
        // Each step covers the grid spacing on that axis; for example, Right with SpacingX 2 and 3
        // steps puts end 6 units right of origin.
        end = Grid.PlayerObject.transform.position + directionVector * distance * noOfSteps;
    }

    public override void Execute()
    {            
        // Execute returns at once; the move begins only after the coroutine's short wait.
        Timing.RunCoroutine(_Throw());
    }

    private IEnumerator<float> _Throw()
    {
        Grid.PlayerObject.transform.SetParent(null);

        yield return Timing.WaitForSeconds(0.05f);

        MoveObject(Grid.PlayerObject,
                origin,
                end,
                THROW_DURATION,
                animationEndedEvent);

        // The sound plays as the move starts, since MoveObject returns without waiting for the
        // animation.
        SoundEffectsPlayer.Instance.Play("sfx-gameplay-tile-efeito-amarelo", false, false, 0.9f, 1.1f);
    }
}
