/*
 * Abstract singleton base for scenes tagged with a GameScenes value; subclasses implement Enter
 * and Exit, and Exit receives the next state.
 */
using UnityEngine;

public abstract class GameScene : MonoBehaviourSingleton<GameScene>
{
    public enum GameScenes
    {
        Title,
        Game,
        Tutorial
    }

    public GameScene.GameScenes gameScene;

    public abstract void Enter();

    public abstract void Exit(GameScenes nextState);
}
