/*
 * Starts the safe screen once the application has loaded by handing the child's key total to
 * SafeController. When told the safe opened, it fires the SafeOpened trigger on two animators.
 */
using RalneLia.MiniGameBase;
using MelviVik.Plugin.MainApplication;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class SafeGameController : GameControllerBase
{
    [SerializeField]
    private SafeController safeController = null;

    [SerializeField]
    private Animator flapseAnimator = null;
    [SerializeField]
    private Animator mystiqueAnimator = null;

    private void Awake()
    {
        MainApplication.OnApplicationLoaded(OnLoaded);
    }

    /// <summary>
    /// Both overrides only call the base, keeping its enable and disable handling.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private void OnLoaded()
    {
        safeController.Init(AccountService.Child.keys);
    }

    public void OnSafeOpened()
    {
        flapseAnimator.SetTrigger("SafeOpened");
        mystiqueAnimator.SetTrigger("SafeOpened");
    }
}
