// Stand-ins for the sign-in service (garvoVoIdentityManager), the profile-picture download (ProfilePicsRepo) and
// the app store (StoreService) that this product uses and that are not rebuilt. Sign-in registers this device
// (its id: PlayerPrefs "DeviceId", which the start's --device setting names) with the in-process GameServer;
// pictures are blank; the store has no payment, so nothing is ever bought through it: only a test's own call to
// SetBought marks a product as bought.
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.Social;
using Promises;
using UnityEngine;

/// <summary>Signs this device in to the game server; the account's id is the user's id.</summary>
public class garvoVoIdentityManager : zfMonoBehaviourSingleton<garvoVoIdentityManager>
{
	public Guid garvoVoId;

	public bool LoggedIn { get; private set; }

	public PlayerIdNamePic Me { get; private set; }

	public string GamePrefix => ParameterHolder.Instance.Prefix;

	public Promise RegisterOrLogin()
	{
		var deviceId = PlayerPrefs.GetString("DeviceId", string.Empty);
		if (deviceId == string.Empty)
		{
			deviceId = Guid.NewGuid().ToString();
			PlayerPrefs.SetString("DeviceId", deviceId);
		}
		Me = GameServer.Call(() => GameServer.RegisterOrLogin(deviceId));
		garvoVoId = Me.Id;
		LoggedIn = true;
		MessageManager.GameHub.UserId = Me.Id;
		MessageManager.GameHub.GamePrefix = GamePrefix;
		var done = new Deferred();
		done.Resolve();
		return done.Promise();
	}
}

/// <summary>Profile pictures by address: a blank picture per address, kept once made.</summary>
public class ProfilePicsRepo : zfMonoBehaviourSingleton<ProfilePicsRepo>
{
	private readonly Dictionary<string, Texture> pictures = new Dictionary<string, Texture>();

	public Promise<Tuple<string, Texture>> GetProfilePic(string url)
	{
		url = url ?? string.Empty;
		if (!pictures.ContainsKey(url))
		{
			pictures[url] = new Texture2D(1, 1);
		}
		var result = new Deferred<Tuple<string, Texture>>();
		result.Resolve(Tuple.Create(url, pictures[url]));
		return result.Promise();
	}
}

/// <summary>The app store: a purchase is never paid here, so it fails and the product stays not bought.</summary>
public static class StoreService
{
	private static readonly HashSet<string> bought = new HashSet<string>();

	public static bool IsBought(string productId)
	{
		return bought.Contains(productId);
	}

	public static Promise Purchase(string productId)
	{
		var result = new Deferred();
		result.Reject(new InvalidOperationException("The store stand-in takes no payment: " + productId + " is not bought."));
		return result.Promise();
	}

	/// <summary>Marks a product as bought; for a test's own use only.</summary>
	public static void SetBought(string productId)
	{
		bought.Add(productId);
	}
}
