using UnityEngine;

/// <summary>
/// Playback is driven by calls to ShakeFlowers; an unassigned particle system makes that call
/// throw.
/// </summary>
[RequireComponent(typeof(AF2DCharacter))]
public class DES_IndianGrandfather : MonoBehaviour
{
	/// <summary>
	/// Отображается при тряске цветка.
	/// </summary>
	public ParticleSystem ParticleFlowerLeaves;

	void Start()
    {
        
	}

	/// <summary>
	/// Тряска цветка.
	/// </summary>
	public void ShakeFlowers()
	{
		ParticleFlowerLeaves.Play();
	}
}
