/*
 * Keeps a toggle's on and off objects and label colour in step with its isOn state, refreshing on
 * enable and on every value change.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class UI_SignupToggle : MonoBehaviour {

  [SerializeField]
  private TextMeshProUGUI text;
  [SerializeField]
  private GameObject onObject;
  [SerializeField]
  private GameObject offObject;

  [SerializeField]
  private Color OnColor = new Color(0f, 0f, 0f);
  [SerializeField]
  private Color OffColor = new Color(155.0f / 255.0f, 155.0f / 255.0f, 155.0f / 255.0f);


  private Toggle toggle;

  void Awake() {
    toggle = GetComponent<Toggle>();
    toggle.onValueChanged.AddListener(onValueChanged);
  }

  void OnEnable() {
    SetObjects();
  }

  void onValueChanged(bool arg0) {
    SetObjects();
  }

  void SetObjects() {
    bool on = toggle.isOn;
    onObject.SetActive(on);
    offObject.SetActive(!on);
    text.color = on ? OnColor : OffColor;
  }

  /// <summary>
  /// Visuals are applied directly because the Toggle's value-changed event does not fire when it
  /// was already off.
  /// </summary>
  public void ForceOff() {
    toggle.isOn = false;
    bool on = toggle.isOn;
    onObject.SetActive(on);
    offObject.SetActive(!on);
    text.color = on ? OnColor : OffColor;
  }
}
