/*
 * Turns taps into OnObjectTapped calls on the sibling Game. Each tap not taken by the GUI is
 * raycast from this object's camera, and the hit collider's object is forwarded only while the
 * game reports that it is interactable. The tap subscription follows the component's enabled
 * state.
 */
using UnityEngine;

[RequireComponent(typeof(TouchScreen))]
[RequireComponent(typeof(Game))]
[RequireComponent(typeof(Camera))]
public class GamePointer : CheckedMonoBehaviour {

    [System.NonSerialized]
    private TouchScreen touchScreen;

    [System.NonSerialized]
    private Game game;

    #region Notification for touch events

    private void OnEnable() {
        touchScreen.OnTapEvent += OnTap;
    }

    private void OnDisable() {
        touchScreen.OnTapEvent -= OnTap;
    }

    private void OnTap(Vector3 screenPosition) {
        if (Game.wasClickOnGUI) {
            return;
        }

        RaycastHit hitObj;
        if (IsOverObject(screenPosition, out hitObj) && game.IsInteractable()) {
            game.OnObjectTapped(hitObj.collider.gameObject);
        }
    }

    #endregion

    protected bool IsOverObject(Vector3 screenPosition, out RaycastHit hitInfo) {

        Ray ray = GetComponent<Camera>().ScreenPointToRay(screenPosition);
        return Physics.Raycast(ray, out hitInfo, Mathf.Infinity);
    }
}
