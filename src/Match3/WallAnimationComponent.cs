/*
 * Extends the animation-complete component with one connector-update callback that is set by
 * registration and cleared with the other events.
 */
namespace Match3 {
	public class WallAnimationComponent : AnimationCompleteComponent {
		System.Action connectorUpdateEvent;

		public override void ClearEvents() {
			base.ClearEvents();
			connectorUpdateEvent = null;
		}

		public void RegisterConnectorUpdateEvent(System.Action connectorUpdateEvent) {
			this.connectorUpdateEvent = connectorUpdateEvent;
		}

		public void OnConnectorUpdate() {
			connectorUpdateEvent();
		}
	}
}
