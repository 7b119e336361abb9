/*
 * Serves as the base for tutorial scene scripts: PreEnter registers the Grid on this GameObject as
 * Grid.instance and only then calls the subclass's Enter, so Enter can rely on it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public abstract class SceneTutorialAbstract : MonoBehaviour {

	public enum Types{WALK,SPECIAL,FLAG,RADIAL}

	public Types Type;
	public float MinLoadTime;

	public void PreEnter(){
        Grid.instance = GetComponent<Grid>();
        Enter();
	}
	public abstract void Enter();
	public abstract IEnumerator<float> _TimedEnter();

	/// <summary>
	/// Null when the current GameScene is not a SceneLevel.
	/// </summary>
	protected SceneLevel m_ScreenGame => MonoBehaviourSingleton<GameScene>.Instance as SceneLevel;
}
