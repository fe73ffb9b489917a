using UnityEngine;

/// <summary>
/// This class destorys the parent object after a given number of time.
/// </summary>
public class EffectDestroyAfterTime : MonoBehaviour
{
    /// <summary>
    /// The time delay after which the object is destroyed in seconds.
    /// </summary>
    public float time = 3f;
	
    // =============================================================================

    /// <summary>
    /// Called after all other objects are created and just before rendering.
    /// </summary>
    private void Start()
	{
        // The delay is read once in Start; changing time afterwards has no effect.
        Object.Destroy(gameObject, time);
	}
}
