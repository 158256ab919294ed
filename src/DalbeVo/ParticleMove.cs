/*
 * While the left mouse button is held, spawns targetObject at the pointer every frame and destroys
 * each copy 0.2 seconds later.
 */
using UnityEngine;

namespace DalbeVo {
	public class ParticleMove : MonoBehaviour {
		[SerializeField] private GameObject targetObject;

		private void Update() {
			if (Input.GetMouseButton(0)) {
				Vector3 mausePos = Input.mousePosition;
				// z = 1 puts the world point one unit in front of the main camera for
				// ScreenToWorldPoint.
				mausePos.z = 1;
				GameObject go = Instantiate(targetObject, Camera.main.ScreenToWorldPoint(mausePos), Quaternion.identity);
				Destroy(go, 0.2f);
			}
		}
	}
}
