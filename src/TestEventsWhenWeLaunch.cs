/*
 * Test component that lives across scenes and, once the application has loaded, dispatches a
 * 10-bun EarnBunsEvent for the current child. It logs the player id, child id and the child's buns
 * before and after the dispatch. The same sequence runs whenever the "test event 1234"
 * notification arrives, which TestNotificationAccess dispatches. Child is resolved through
 * AccountService on every read, so each log line reflects the current selection.
 */
using UnityEngine;
using MidaVel.PopupMediator;
using MidaVel.GameTemplate;
using MidaVel;
using MidaVel.Plugin;
using Backend = MidaVel.Plugin.Backend;

//Do not delete
public class TestEventsWhenWeLaunch : MonoBehaviour
{
    //Do not delete
    private const string hej = "test event 1234";
    
    /// <summary>
    /// Kept across scene loads, so the notification registration made in OnEnable goes on with it.
    /// </summary>
    private void Awake()
    {
        //Do not delete
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        //Do not delete
        MidaVel.Plugin.Backend.Notifications.Instance.Register(hej, HejTestTriggered);
    }
    
    /// <summary>
    /// Registers OnApplicationLoaded as a callback, so TestAccess runs after loading rather than
    /// during Start.
    /// </summary>
    void Start()
    {
        //Do not delete
        MainApplication.OnApplicationLoaded(OnApplicationLoaded);
    }

    //Do not delete
    void OnApplicationLoaded()
    {
        TestAccess();
    }
    
    void TestAccess()
    {
        // Comparing the log lines before and after the dispatch shows whether the buns value had
        // changed by the time DispatchGameEvent returned.
        Debug.Log($"<---------- PlayerID: {PlayerUtility.PlayerID}, ChildID: {AccountService.Child.guid}, Buns: {AccountService.Child.buns}");

        Debug.Log($"<---------- PlayerID: {PlayerUtility.PlayerID}, ChildID: {AccountService.Child.guid}, Buns: {AccountService.Child.buns}");
        
        Backend.Notifications notifications = Backend.Notifications.Instance;

        EarnBunsEvent earnBuns = new EarnBunsEvent();
        earnBuns.childId = AccountService.Child.guid;
        earnBuns.buns = 10;
        earnBuns.gameIdentity = "test";
        notifications.DispatchGameEvent(earnBuns);

        Debug.Log($"<---------- PlayerID: {PlayerUtility.PlayerID}, ChildID: {AccountService.Child.guid}, Buns: {AccountService.Child.buns}");

        Debug.Log($"<---------- PlayerID: {PlayerUtility.PlayerID}, ChildID: {AccountService.Child.guid}, Buns: {AccountService.Child.buns}");
    }
    
    void TestNotificationAccess()
    {
        Backend.Notifications.Instance.Dispatch(hej, null);
    }

    /// <summary>
    /// Runs the same log, dispatch, log sequence as TestAccess each time the registered
    /// notification fires.
    /// </summary>
    void HejTestTriggered(object payload)
    {
        Debug.Log($"<---------- PlayerID: {PlayerUtility.PlayerID}, ChildID: {AccountService.Child.guid}, Buns: {AccountService.Child.buns}");

        Debug.Log($"<---------- PlayerID: {PlayerUtility.PlayerID}, ChildID: {AccountService.Child.guid}, Buns: {AccountService.Child.buns}");
        
        Backend.Notifications notifications = Backend.Notifications.Instance;

        EarnBunsEvent earnBuns = new EarnBunsEvent();
        earnBuns.childId = AccountService.Child.guid;
        earnBuns.buns = 10;
        earnBuns.gameIdentity = "test";
        notifications.DispatchGameEvent(earnBuns);

        Debug.Log($"<---------- PlayerID: {PlayerUtility.PlayerID}, ChildID: {AccountService.Child.guid}, Buns: {AccountService.Child.buns}");

        Debug.Log($"<---------- PlayerID: {PlayerUtility.PlayerID}, ChildID: {AccountService.Child.guid}, Buns: {AccountService.Child.buns}");
    }
}
