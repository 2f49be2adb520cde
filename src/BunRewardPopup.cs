using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the buns a game earned and gives them to the current child (EarnBunsEvent); when it has
/// closed, the caller's close callback runs, and a key earned in the same game is shown next.
/// </summary>
public class BunRewardPopup : Popup<BunRewardVO>
{
    [SerializeField]
    private PopupButton closeButton;

    [SerializeField]
    private TextMeshProUGUI bunsLabel;

    [SerializeField]
    private TextMeshProUGUI highscoreLabel;

    [SerializeField]
    private TextMeshProUGUI messageLabel;

    public override void Show(BunRewardVO vo)
    {
        base.Show(vo);
        availableActions[closeButton.uiAction] = (_) => OnCloseClick();

        bunsLabel.text = vo.Buns.ToString();
        highscoreLabel.text = vo.CustomHighscore ?? vo.NewHighscore ?? string.Empty;
        messageLabel.text = vo.CustomMessage ?? string.Empty;

        Notifications.Instance.DispatchGameEvent(new EarnBunsEvent
        {
            childId = AccountService.Child.guid,
            gameIdentity = vo.rewardLocationName,
            buns = vo.Buns
        });
        Notifications.Instance.Dispatch("Updated widget counts", new BunsWidget
        {
            animateCount = true,
            getCount = () => AccountService.Child.buns
        });

        Notifications.Instance.Dispatch(NotificationIds.BunRewards.OnBunRewardPopopOpened);
        if (vo.OpenedAction != null)
        {
            vo.OpenedAction();
        }
    }

    protected override void OnHideComplete()
    {
        base.OnHideComplete();

        if (ViewObject.CloseCallback != null)
        {
            ViewObject.CloseCallback();
        }
        if (KeyGenerator.KeyEarnedLastGame)
        {
            PopupUtility.OpenPopup("NewKeyPopup");
        }
    }
}
