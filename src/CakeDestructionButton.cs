/*
 * Base class for buttons that destroy the cake. A click hands DestructionRoutine to
 * CoroutineRunner. That routine broadcasts that destruction has started and cake interaction is
 * off, runs the subclass's CakeDestructionRoutine to its end, then broadcasts completion and turns
 * interaction back on. The button greys itself out and back in by reacting to those same start and
 * completion notifications.
 */
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class CakeDestructionButton : MonoBehaviour
{
	[Header("Object Links")]
	[SerializeField] private PopupButton button;

	// Callbacks ----------------------------------------------------------
	private void OnEnable()
	{
		Notifications.Instance.Register("CakeDestructionInProgress", CakeDestructionInProgress);
		Notifications.Instance.Register("CakeDestructionCompleted", CakeDestructionCompleted);

		// Paired with the removal in OnDisable, so enabling the object again does not stack a
		// second click listener.
		button.onClick.AddListener(DestroyCake);
	}

	private void OnDisable()
	{
		Notifications.Instance.Unregister("CakeDestructionInProgress", CakeDestructionInProgress);
		Notifications.Instance.Unregister("CakeDestructionCompleted", CakeDestructionCompleted);

		button.onClick.RemoveListener(DestroyCake);
	}

	// Methods ------------------------------------------------------------
	protected abstract IEnumerator CakeDestructionRoutine();

	private void CakeDestructionInProgress(object payload)
	{
		button.interactable = false;
	}

	private void CakeDestructionCompleted(object payload)
	{
		button.interactable = true;
	}

	public void DestroyCake()
	{
		CoroutineRunner.Run(DestructionRoutine());
	}

	private IEnumerator DestructionRoutine()
	{
		Notifications.Instance.Dispatch("CakeDestructionInProgress", null);
		// CakeItemIcon and CakeLayer listen for this exact text and stop spawning or selecting
		// items until the enable notification below.
		Notifications.Instance.Dispatch("Disabled cake interaction", null);
		// Yielding the nested enumerator makes this routine wait until the subclass's whole
		// sequence has finished.
		yield return CakeDestructionRoutine();
		Notifications.Instance.Dispatch("CakeDestructionCompleted", null);
		Notifications.Instance.Dispatch("Enabled cake interaction", null);
	}
}
