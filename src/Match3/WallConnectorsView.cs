/*
 * Keeps one connector object per grid position, keyed by the position's hash. Updating a known
 * position re-evaluates its sprite. An unknown position gets a new connector, instantiated 0.5
 * right and up of the square's global position, which is given its position and evaluated before
 * it is stored. ClearConnectors destroys every connector and empties the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
	public class WallConnectorsView : MonoBehaviour {
		public GameObject connectorPrefab;
		public Transform connectorRoot;
		private Dictionary<int, WallConnectorView> connectors = new Dictionary<int, WallConnectorView>();

		public void UpdateConnectorsAt(SquarePosition position) {
			if (connectors.ContainsKey(position.hash)) {
				WallConnectorView connector = connectors[position.hash];
				connector.SetConnector();
			}
			else {
				Vector2 iconReferenceRealPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
				Vector3 connectorPosition = new Vector3(iconReferenceRealPosition.x + 0.5f, iconReferenceRealPosition.y + 0.5f);
				GameObject connectorObject = Instantiate(connectorPrefab, connectorPosition, Quaternion.identity, connectorRoot);
				WallConnectorView connectorView = connectorObject.GetComponent<WallConnectorView>();
				connectorView.SetPos(position);
				connectorView.SetConnector();
				connectors.Add(position.hash, connectorView);
			}
		}

		public void ClearConnectors() {
			foreach (WallConnectorView connector in connectors.Values) {
				Destroy(connector.gameObject);
			}
			connectors.Clear();
		}
	}
}
