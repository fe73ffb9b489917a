using UnityEngine;

/// <summary>
/// This class groups sprites under a single slot.
/// </summary>
public class AF2DSpriteGroup : MonoBehaviour
{
}
