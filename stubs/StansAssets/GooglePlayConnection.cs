// Stand-in for Stan's Assets' Google Play sign-in (GooglePlayConnection): Connect signs in with a local player id
// on the next frame, or fails when the player's setting signin is "fail". Prints one line per sign-in.
using System;
using UnityEngine;

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess;

	public GooglePlayConnectionResult(bool isSuccess)
	{
		IsSuccess = isSuccess;
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public const string LocalPlayerId = "local_player";

	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action ActionPlayerConnected;
	/// <summary>
	/// Nothing in this stub ever raises this event.
	/// </summary>
	public static event Action ActionPlayerDisconnected;

	private static GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;
	public static GPConnectionState State
	{
		get { return _state; }
	}

	static GooglePlayConnection()
	{
		StubLater.OnReset(() => {
			_state = GPConnectionState.STATE_DISCONNECTED;
			ActionConnectionResultReceived = null;
			ActionPlayerConnected = null;
			ActionPlayerDisconnected = null;
		});
	}

	public bool IsConnected
	{
		get { return _state == GPConnectionState.STATE_CONNECTED; }
	}

	public void Connect()
	{
		if (_state == GPConnectionState.STATE_CONNECTING || _state == GPConnectionState.STATE_CONNECTED)
			return;
		_state = GPConnectionState.STATE_CONNECTING;
		StubLater.Run(0f, Connected);
	}

	static void Connected()
	{
		if (_state != GPConnectionState.STATE_CONNECTING)
			return;
		// No account is asked here. Any value of the setting other than fail signs in, always as
		// the fixed id local_player.
		bool ok = Host.Setting("signin", "ok") != "fail";
		if (ok)
		{
			_state = GPConnectionState.STATE_CONNECTED;
			GooglePlayManager.Instance.player = new GooglePlayerTemplate(LocalPlayerId);
			Host.Print("GooglePlay: signed in as " + LocalPlayerId);
		}
		else
		{
			_state = GPConnectionState.STATE_DISCONNECTED;
			Host.Print("GooglePlay: sign-in failed");
		}
		if (ActionConnectionResultReceived != null)
			ActionConnectionResultReceived(new GooglePlayConnectionResult(ok));
		if (ok && ActionPlayerConnected != null)
			ActionPlayerConnected();
	}

}
