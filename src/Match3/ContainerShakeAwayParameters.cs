/*
 * Tuning values for the shake-away and shake-close animations: offset exponent and divisor, plus
 * each leg's duration and ease.
 */
using DG.Tweening;

namespace Match3
{
	public class ContainerShakeAwayParameters
	{
		public float timeDelayParameter = 10f;

		public float diffParameterA = 2.25f;

		public float diffParameterB = 2f;

		public float firstEaseTime = 0.2f;

		public Ease firstEaseType = Ease.OutBack;

		public float secondEaseTime = 0.15f;

		public Ease secondEaseType = Ease.InSine;
	}
}
