/*
 * Spins this transform about its z axis at speed degrees per second, restarting from no rotation
 * on each enable.
 */
using UnityEngine;

public class UI_SignupLoadRotating : MonoBehaviour {

  [SerializeField]
  private float speed;

  private Transform t;

  void Awake() {
    t = transform;
  }

  void OnEnable() {
    t.rotation = Quaternion.identity;
  }

  void Update() {
    t.Rotate(Vector3.forward, Time.deltaTime * speed);
  }

}
