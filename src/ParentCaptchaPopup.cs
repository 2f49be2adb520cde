/*
 * Guards an action behind a sum question: Show fills the texts from the view object and generates
 * two random numbers whose sum must be typed in. A correct answer dispatches "Solve Captcha",
 * which this popup listens for between OnEnable and OnDisable. That handler closes the popup and
 * runs the view object's success callback. A wrong answer fades a warning in and out and replaces
 * the question with a new one.
 */
using RalneLia.MiniGameBase;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.SignupWizard_2_0;
using MidaVel.PopupMediator;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ParentCaptchaPopup : Popup<ParentCaptchaVO>
{
    public static class NotificationIds
    {
        public const string SolveCaptcha = "Solve Captcha";
    }

    [Header("Tweaking")]
    [SerializeField]
    private int minNumber;
    [SerializeField]
    private int maxNumber;

    [Header("References")]
    [SerializeField]
    private TextMeshProUGUI headerTitleObject;
    [SerializeField]
    private TextMeshProUGUI descriptionTitleObject;
    [SerializeField]
    private TextMeshProUGUI bodyTextObject;

    
    [Space]
    [SerializeField]
    private TextMeshProUGUI captchaLabel;
    [SerializeField]
    private TextMeshProUGUI inputAnswerLabel;
    [SerializeField]
    private TextMeshProUGUI wrongAnswerLabel;
    [SerializeField]
    UI_AnimateableInputField inputField;

    [SerializeField]
    private PopupButton accessButton;
    [SerializeField]
    private PopupButton closeButton;

    [SerializeField]
    private AnimationController animationController;
    /// <summary>
    /// All animation settings, timing, easing etc for input field selected and keyboard open 
    /// </summary>
    [SerializeField]
    private InputFieldAnimationSetup inputFieldAnimationSetup;
    /// <summary>
    /// Contains methode that controlls all kind of functions and animations connected to input fields
    /// Setup is done in OnEnable
    /// </summary>
    protected InputFieldAnimationController inputFieldAnimationController;
    [SerializeField]
    private SlideKeyboardAnimator slideKeyboardAnimator;

    /// <summary>
    /// Sum of the two numbers currently shown; replaced by each GenerateCaptcha.
    /// </summary>
    private int answer;


    void OnEnable()
    {
        inputFieldAnimationController = new InputFieldAnimationController(animationController, inputFieldAnimationSetup);
        slideKeyboardAnimator.Init(inputFieldAnimationController.animationSetup.slideCurve, inputFieldAnimationController.animationSetup.slideSpeed);
        inputField.SetController(inputFieldAnimationController, slideKeyboardAnimator, null);

        inputAnswerLabel.text = string.Empty;

        availableActions[accessButton.uiAction] = (o) => AccessClicked();
        availableActions[closeButton.uiAction] = (o) => OnCloseClick();

        Notifications.Instance.Register(NotificationIds.SolveCaptcha, CaptchaSolved);
    }

    void OnDisable()
    {
        Notifications.Instance.Unregister(NotificationIds.SolveCaptcha, CaptchaSolved);
    }

    public override void Show(ParentCaptchaVO viewObject)
    {
        base.Show(viewObject);

        headerTitleObject.text = ViewObject.HeaderTitle;
        descriptionTitleObject.text = ViewObject.DescriptionTitle;
        bodyTextObject.text = ViewObject.BodyText;

        inputAnswerLabel.text = string.Empty;
        // The warning starts fully transparent; ShowAndHideText later fades it in and out.
        wrongAnswerLabel.color = wrongAnswerLabel.color.WithAlpha(0);
        GenerateCaptcha();
    }

    void GenerateCaptcha()
    {
        // Unity's integer Random.Range excludes maxNumber. With minNumber 1 and maxNumber 10, each
        // number is 1 to 9, so the answer is 2 to 18.
        var first = Random.Range(minNumber, maxNumber);
        var second = Random.Range(minNumber, maxNumber);
        answer = first + second;
        captchaLabel.text = first.ToString() + " + " + second.ToString();
        // Clears the typed text so a new question never starts with the previous attempt.
        inputField.field.text = string.Empty;
    }

    void AccessClicked()
    {
        if (IsAnswerCorrect())
        {
            Notifications.Instance.Dispatch(NotificationIds.SolveCaptcha, null);
        }
        else
        {
            // The warning animation runs alongside, while the question has already been replaced.
            StartCoroutine(ShowAndHideText(wrongAnswerLabel, 1.5f, 0.3f));
            GenerateCaptcha();
        }
    }

    void CaptchaSolved(object payload)
    {
        // Closing comes before the callback, so anything the callback opens is opened after this
        // popup's close call.
        OnCloseClick();
        ViewObject.OnSuccessCallback();
    }

    bool IsAnswerCorrect()
    {
        // Parses the trimmed answer label; empty or non-integer text counts as wrong.
        if (int.TryParse(inputAnswerLabel.text.Trim(), out int val))
        {
            if (val == answer)
            {
                return true;
            }
        }
        return false;
    }

    private IEnumerator ShowAndHideText(TextMeshProUGUI text, float showTime, float fadeTime)
    {
        // Fade time is capped at half the show time so fading in and out both fit. With 1.5 and
        // 0.3, the text fades in for 0.3 s, holds for 0.9 s and fades out for 0.3 s.
        if (fadeTime > showTime / 2f)
        {
            fadeTime = showTime / 2f;
        }
        float currentTime = 0;
        while (currentTime < 1f)
        {
            // Alpha rises by the frame's share of fadeTime; any overshoot past 1 is set back to
            // exactly 1 after the loop.
            currentTime += Time.deltaTime / fadeTime;
            text.color = new Color(text.color.r, text.color.g, text.color.b, currentTime);
            yield return null;
        }
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1f);
        yield return new WaitForSeconds(showTime - (fadeTime * 2));
        currentTime = 0;
        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime / fadeTime;
            text.color = new Color(text.color.r, text.color.g, text.color.b, 1 - currentTime);
            yield return null;
        }
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
    }
}
