/*
 * Shows one of four buttons for a social vendor's connection state: disabled, connect, connected
 * or reconnect. Every live instance registers in a static list, so a refresh on one chains through
 * all the others. Connect and reconnect start a vendor connection and refresh when it calls back.
 * The connected button logs out, flags a reconnect and refreshes.
 */
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VendorConnectionButton : MonoBehaviour
{
	enum ConnectionStates
	{
		Disabled, Connect, Connected, Reconnect
	}
	FluxCore.FluxManager _fluxManager;
	SocialApiManager _socialApiManager;
	static List<VendorConnectionButton> refreshables = new List<VendorConnectionButton>();
	static List<VendorConnectionButton> excludes = new List<VendorConnectionButton>();

	public VendorType vendor;
	ConnectionStates state;

	[SerializeField]
	Button DisabledButton;
	[SerializeField]
	Button ConnectButton;
	[SerializeField]
	Button ConnectedButton;
	[SerializeField]
	Button ReconnectButton;

	void Start()
	{
		_fluxManager = FluxCore.FluxManager.Instance;
		_socialApiManager = SocialApiManager.Instance;
		refreshables.Add(this);

		ConnectButton.onClick.AddListener(() =>
		{
			VendorController.StartVendorConnection(vendor, false, Refresh);
		});

		ConnectedButton.onClick.AddListener(() =>
		{
			_socialApiManager.getSocialApi(vendor).LogOut();
			_socialApiManager.getSocialApi(vendor).isReconnectNeeded = true;
			Refresh();
		});

		ReconnectButton.onClick.AddListener(() =>
		{
			VendorController.StartVendorConnection(vendor, false, Refresh);
		});
		// Start refreshes without broadcasting, so creating the buttons does not chain refreshes.
		Refresh(false);
	}

	void OnDestroy()
	{
		refreshables.Remove(this);
	}

	void GetState()
	{
		var api = _socialApiManager.getSocialApi(vendor);
		// Disabled when there is no api, its vendor type is not positive, the "<type>Enabled"
		// setting parses false (it defaults to true), or the api is not ready.
		if (api == null || api.VendorType <= 0 || !bool.Parse(_fluxManager.getSettings(api.VendorType.ToString() + "Enabled", bool.TrueString)) || !api.IsReady)
		{
			state = ConnectionStates.Disabled;
			return;
		}
		if (_socialApiManager.getSocialApi(vendor).IsActive)
			state = ConnectionStates.Connected;
		else if (_socialApiManager.getSocialApi(vendor).isReconnectNeeded)
			state = ConnectionStates.Reconnect;
		else
			state = ConnectionStates.Connect;
	}

	static void broadcastRefresh(VendorConnectionButton instant)
	{
		// Each call marks one button as done and refreshes the first unmarked one, which calls
		// back here. With buttons A, B and C, a refresh of A refreshes B and then C. Once the
		// marked count equals the registered count, the list resets.
		excludes.Add(instant);
		if (excludes.Count == refreshables.Count)
		{
			excludes = new List<VendorConnectionButton>();
			return;
		}
		foreach (var item in refreshables)
			if (!excludes.Contains(item))
			{
				item.Refresh();
				break;
			}
	}

	void Refresh()
	{
		Refresh(true);
	}

	void Refresh(bool startBroadcast)
	{
		GetState();
		DisabledButton.gameObject.SetActive(false);
		ConnectButton.gameObject.SetActive(false);
		ConnectedButton.gameObject.SetActive(false);
		ReconnectButton.gameObject.SetActive(false);
		switch (state)
		{
			case ConnectionStates.Connect:
				ConnectButton.gameObject.SetActive(true);
				break;
			case ConnectionStates.Connected:
				ConnectedButton.gameObject.SetActive(true);
				break;
			case ConnectionStates.Reconnect:
				ReconnectButton.gameObject.SetActive(true);
				break;
			default:
				DisabledButton.gameObject.SetActive(true);
				break;
		}
		if (startBroadcast)
			broadcastRefresh(this);
	}
}
