/*
 * Makes an offline session for playerName when the scene starts.
 */
using CmlLib.Core.Auth;
using UnityEngine;

public class LoginManager : MonoBehaviour
{

	public string playerName = "Player";
	public MSession session;

	void Start()
	{
		session = MSession.GetOfflineSession(playerName);
	}
}
