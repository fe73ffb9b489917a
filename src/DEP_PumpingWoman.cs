/*
 * Puff fires the "cloud" trigger on the assigned cloud character; Start does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(AF2DCharacter))]
public class DEP_PumpingWoman : MonoBehaviour  {
  private const string TRIGGER_CLOUD = "cloud";

  public AF2DCharacter characterCloud;

	void Start () {
	}
	
  public void Puff() {
    characterCloud.SetTrigger(TRIGGER_CLOUD);
  }
}
