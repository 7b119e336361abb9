using System;
using UnityEngine;

/// <summary>
/// Animators, particles and the claw of the walker. The claw sets the walker down on its tile and
/// takes it away again; RopeShrunk is raised each time the claw is back up.
/// </summary>
public class CharacterAnimation : MonoBehaviour
{
	public Animator BodyAnimator;
	public Animator BroomAnimator;
	public Transform NewClaw;
	public ParticleSystem GlassParticle;
	public ParticleSystem DustParticle;

	/// <summary>
	/// Seconds the dying animation lasts before the board goes on.
	/// </summary>
	public float DeadTime = 2f;
	/// <summary>
	/// Height above the walker from which the claw comes down, and the time each claw move takes.
	/// </summary>
	public float ClawHeight = 12f;
	public float ClawTime = 1f;
	/// <summary>
	/// Idle seconds before the walker falls asleep.
	/// </summary>
	public float SleepTime = 12f;

	[HideInInspector]
	public float AwakeElapsed;
	[HideInInspector]
	public bool Sleeping;

	public event Action RopeShrunk;

	Player m_Player;
	Grid m_Grid;

	void Update()
	{
		if (Sleeping)
			return;

		AwakeElapsed += Time.deltaTime;

		if (AwakeElapsed >= SleepTime)
		{
			Sleeping = true;
			BodyAnimator.SetTrigger("SleepAnim");
		}
	}

	public void ResetAnimation()
	{
		LeanTween.cancel(gameObject);
		LeanTween.cancel(NewClaw.gameObject);
		BodyAnimator.speed = 1f;
		BodyAnimator.Play("Idle", 0, 0f);
		BroomAnimator.Play("BroomIdle", 0, 0f);
		DustParticle.Stop();
		AwakeElapsed = 0f;
		Sleeping = false;
	}

	/// <summary>
	/// Joins the walker's and the grid's events to the animators; the events of a grid joined before are
	/// let go.
	/// </summary>
	public void AssignAnimationEvents(Player player, Grid grid)
	{
		if (m_Player != null)
			m_Player.Evt_PlayerMoving -= OnMoving;
		if (m_Grid != null)
		{
			m_Grid.Evt_PlayerSweep -= OnSweep;
			m_Grid.Evt_ReachedEndTile -= OnReachedEnd;
		}

		m_Player = player;
		m_Grid = grid;

		player.Evt_PlayerMoving += OnMoving;
		grid.Evt_PlayerSweep += OnSweep;
		grid.Evt_ReachedEndTile += OnReachedEnd;
	}

	void OnMoving()
	{
		BodyAnimator.SetTrigger("Walk");
	}

	void OnSweep()
	{
		BroomAnimator.SetTrigger("Sweep");
	}

	void OnReachedEnd()
	{
		BodyAnimator.SetTrigger("ReachedEnd");
	}

	/// <summary>
	/// The claw brings the walker down onto its tile and lets go, the grid offers the first moves, then
	/// the claw goes back up.
	/// </summary>
	public void ClawReleaseSequence()
	{
		Vector3 place = transform.localPosition;
		transform.localPosition = place + Vector3.up * ClawHeight;
		NewClaw.gameObject.SetActive(true);
		NewClaw.localPosition = Vector3.zero;

		SoundEffectsPlayer.Instance.Play("sfx-garra-descendo");
		LeanTween.moveLocal(gameObject, place, ClawTime).setEaseOutQuad().setOnComplete(() =>
		{
			SoundEffectsPlayer.Instance.Play("sfx-garra-abrindo");
			SoundEffectsPlayer.Instance.Play("sfx-gameplay-ari-chegando");
			BodyAnimator.SetTrigger("Land");
			m_Grid.PlayerOnNewBlock();
			RaiseClaw();
		});
	}

	/// <summary>
	/// The claw comes down from above the walker, closes on it and lifts it away.
	/// </summary>
	public void ClawGrabSequence()
	{
		NewClaw.gameObject.SetActive(true);

		SoundEffectsPlayer.Instance.Play("sfx-garra-descendo");
		LeanTween.moveLocal(NewClaw.gameObject, Vector3.zero, ClawTime).setEaseOutQuad().setOnComplete(() =>
		{
			SoundEffectsPlayer.Instance.Play("sfx-garra-fechando");
			BodyAnimator.SetTrigger("Grabbed");
			SoundEffectsPlayer.Instance.Play("sfx-garra-subindo");
			LeanTween.moveLocal(gameObject, transform.localPosition + Vector3.up * ClawHeight, ClawTime).setEaseInQuad()
			.setOnComplete(OnRopeShrunk);
		});
	}

	/// <summary>
	/// Puts the claw up above the walker, where it waits to come down.
	/// </summary>
	public void SetClawFromAri()
	{
		NewClaw.gameObject.SetActive(true);
		NewClaw.localPosition = Vector3.up * ClawHeight;
	}

	public void EndGameEffect()
	{
		BodyAnimator.SetTrigger("EndGame");
		GlassParticle.Play();
	}

	void RaiseClaw()
	{
		SoundEffectsPlayer.Instance.Play("sfx-garra-subindo");
		LeanTween.moveLocal(NewClaw.gameObject, Vector3.up * ClawHeight, ClawTime).setEaseInQuad().setOnComplete(OnRopeShrunk);
	}

	void OnRopeShrunk()
	{
		if (RopeShrunk != null)
			RopeShrunk();
	}
}
