using UnityEngine;

/// <summary>
/// Destroys its GameObject destroyTime seconds after Start, five seconds by default.
/// </summary>
public class QT_Destroy : MonoBehaviour
{
	public float destroyTime= 5f;
	void Start ()
	{
		Destroy(gameObject, destroyTime);
	}
}
