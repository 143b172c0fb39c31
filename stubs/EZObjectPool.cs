// Stand-in for the object-pool plug-in that TimedDisable and ParticleSystemDisable come with, which
// can't be had here. A pool's pieces are its own child objects, made by the scene, and stay under it.
using UnityEngine;

public class PooledObject : MonoBehaviour
{
	public EZObjectPool ParentPool;
}

public class EZObjectPool : MonoBehaviour
{
	/// <summary>
	/// Places and activates the first inactive piece; null when every piece is in use.
	/// </summary>
	public GameObject TryGetNextObject (Vector3 position, Quaternion rotation) {
		foreach (Transform piece in transform) {
			if (!piece.gameObject.activeSelf) {
				piece.position = position;
				piece.localRotation = rotation;
				foreach (PooledObject pooled in piece.gameObject.GetComponents<PooledObject>()) {
					pooled.ParentPool = this;
				}
				piece.gameObject.SetActive(true);
				return piece.gameObject;
			}
		}
		return null;
	}
}
