/*
 * Contract for a soft mask that hands out replacement materials, takes them back, and updates
 * child transforms.
 */
using UnityEngine;

namespace SoftMasking {
	public interface ISoftMask {
		bool isAlive { get; }
		bool isMaskingEnabled { get; }
		Material GetReplacement(Material original);
		void ReleaseReplacement(Material replacement);
		void UpdateTransformChildren(Transform transform);
	}
}
