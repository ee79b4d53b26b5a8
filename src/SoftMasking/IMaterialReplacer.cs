/*
 * Contract for swapping one material for another, with an integer order.
 */
using UnityEngine;

namespace SoftMasking {
	public interface IMaterialReplacer {
		int order { get; }
		Material Replace(Material material);
	}
}
