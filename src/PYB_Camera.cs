/*
 * Shifts the camera left when the scene is wider than 1000 units.
 */
using UnityEngine;

public class PYB_Camera : MonoBehaviour {
    private void Start() {
        float xMin = (ScreenManager.NATIVE_SCREEN_WIDTH - Singleton<ScreenManager>.instance.sceneRect.width) * 0.5f * -1;
        float offsetWidth = Singleton<ScreenManager>.instance.sceneRect.width - 1000;
        if (offsetWidth > 0) {
            // Moves left by half the excess width but not past xMin, and never right. For example,
            // a 1200-wide scene gives 100.
            float x = Mathf.Clamp(transform.position.x - offsetWidth * 0.5f, xMin, transform.position.x);
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }
    }
}
