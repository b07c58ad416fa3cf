// Stand-in for the maker's client framework (profile screens, statistics, DLC, achievements display, the
// holders of what the server said), which this product uses but does not ship: only the members that the
// project's scripts call or override, and the buttons that start them.
using System;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The user's own profile screen, and the loader of profile pictures.</summary>
public abstract class ProfileManagerBase : zfMonoBehaviourSingleton<ProfileManagerBase>
{
	public GameObject Panel;
	public Text GamesLostText;
	public Text GamesPlayedText;
	public Text GamesWonText;
	public Text FriendlyGamesLostText;
	public Text FriendlyGamesPlayedText;
	public Text FriendlyGamesWonText;
	public Text ELOText;

	/// <summary>Whose profile is shown.</summary>
	public Guid ID;

	/// <summary>Opens the logged-in user's profile and loads its statistics.</summary>
	public void ProfileClicked()
	{
		Panel?.SetActive(true);
		garvoVoIdentityManager.Instance.RegisterOrLogin().Done(() =>
		{
			ID = garvoVoIdentityManager.Instance.garvoVoId;
			LoadStatistics();
		});
	}

	protected abstract void LoadStatistics();

	public static Promise<Texture> GetProfileImage(string url)
	{
		var result = new Deferred<Texture>();
		ProfilePicsRepo.Instance.GetProfilePic(url).Done(picture => result.Resolve(picture.Item2));
		return result.Promise();
	}
}

/// <summary>The small profile popup of one player of the game on screen.</summary>
public abstract class SmallProfileManager : zfMonoBehaviourSingleton<SmallProfileManager>
{
	public GameObject Panel;
	public GameObject StatisticsPanel;
	public Text NameText;
	public RawImage Picture;
	public Text ELOText;
	public Text GamesWonText;
	public Text GamesLostText;
	public Text GamesPlayedText;
	public Image[] RankImages;

	/// <summary>Whose profile is shown.</summary>
	public Guid ID;

	/// <summary>
	/// Shows the player; an account's rank and statistics come from the server, an AI or a player of a local
	/// game has none.
	/// </summary>
	public void Init(bool isAI, bool isLocal, Guid id, string name, string imageUrl, bool isMe, bool showStatistics, bool showInvite)
	{
		ID = id;
		Panel?.SetActive(true);
		if (NameText != null)
		{
			NameText.text = name;
		}
		ProfilePicsRepo.Instance.GetProfilePic(imageUrl).Done(picture =>
		{
			if (Picture != null)
			{
				Picture.texture = picture.Item2;
			}
		});
		var online = !isAI && !isLocal && showStatistics;
		StatisticsPanel?.SetActive(online);
		if (online)
		{
			GetRank();
			GetStatistics();
		}
	}

	public void Hide()
	{
		Panel?.SetActive(false);
	}

	protected abstract void GetRank();

	protected abstract void GetStatistics();
}

/// <summary>The statistics panel: Init shows a player's statistics, Clear empties it.</summary>
public abstract class StatisticsManager<TS> : zfMonoBehaviourSingleton<StatisticsManager<TS>>
{
	public GameObject Panel;

	public void Init(TS statistics)
	{
		Panel?.SetActive(true);
		AdditionalStats(statistics);
	}

	public void Clear()
	{
		Panel?.SetActive(false);
		ClearAdditional();
	}

	protected abstract void AdditionalStats(TS statistics);

	protected abstract void ClearAdditional();
}

/// <summary>
/// The DLC screen: Init shows every DLC with whether the store says it is bought, then asks for the online
/// DLC list.
/// </summary>
public abstract class DLCManagerBase<TG, TP, TS> : zfMonoBehaviourSingleton<DLCManagerBase<TG, TP, TS>>
{
	public GameObject Panel;
	public Button restoreButton;
	public Button goOnlineButton;

	/// <summary>Shows the screen with every DLC of the scene.</summary>
	public void Init()
	{
		Panel?.SetActive(true);
		foreach (var dlc in FindObjectsOfType<DLCBase>())
		{
			dlc.Refresh();
		}
		GetOnlineDLC();
	}

	public virtual void GetOnlineDLC()
	{
	}
}

/// <summary>One DLC that can be bought in the store; once the store says it is bought, its action runs once.</summary>
public abstract class DLCBase : MonoBehaviour
{
	public string ProductId;
	public Text StateText;
	public Button BuyButton;

	public bool Activated { get; private set; }

	public void Refresh()
	{
		var bought = StoreService.IsBought(ProductId);
		if (StateText != null)
		{
			StateText.text = bought ? "Bought" : "Not bought";
		}
		BuyButton?.gameObject.SetActive(!bought);
		if (bought && !Activated)
		{
			Activated = true;
			ActivateAction();
		}
	}

	/// <summary>Asks the store to buy this DLC; the screen then shows what the store answers.</summary>
	public void BuyClicked()
	{
		StoreService.Purchase(ProductId).Always(Refresh);
	}

	protected abstract void ActivateAction();
}

/// <summary>Shows which achievements the user has.</summary>
public class AchievementsDisplayManager : zfMonoBehaviourSingleton<AchievementsDisplayManager>
{
	private readonly HashSet<string> shown = new HashSet<string>();

	public bool AchievementSet(string name)
	{
		return shown.Contains(name);
	}

	public void SetAchievementIcon(bool unlocked, string name)
	{
		if (unlocked)
		{
			shown.Add(name);
		}
		else
		{
			shown.Remove(name);
		}
	}
}

/// <summary>In-app notifications: the last one is shown in Text.</summary>
public class NotificationsManager : zfMonoBehaviourSingleton<NotificationsManager>
{
	public Text Text;

	public void NewNotification(string text)
	{
		if (Text != null)
		{
			Text.text = text;
		}
		Debug.Log(text);
	}
}

/// <summary>The server's clock: the time the server last said, moved on as the stand-in server's clock moves.</summary>
public class ServerTimeHolder : zfMonoBehaviourSingleton<ServerTimeHolder>
{
	private TimeSpan skew;

	public DateTime Time
	{
		get { return GameServer.Now + skew; }
		set { skew = value - GameServer.Now; }
	}
}

/// <summary>The logged-in account, as the server last said it.</summary>
public class AccountInformationHolder : zfMonoBehaviourSingleton<AccountInformationHolder>
{
	public Guid Id;
}

/// <summary>Whether the app is logged in to the game server.</summary>
public class SRManager : zfMonoBehaviourSingleton<SRManager>
{
	public bool IsOnline => garvoVoIdentityManager.Instance.LoggedIn;
}
