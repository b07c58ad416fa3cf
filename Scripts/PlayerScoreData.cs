/*
 * Fills one row of the score table for a player in two modes, both setting the same score texts.
 * Init shows the faction animation and the score breakdown by cult and area during play.
 * InitEndGame hides that animation and shows the end-screen parts: name, faction sprite, profile
 * picture and place. UpdateRanking later writes the old and new ranking into the rank texts, which
 * Init sets to "..." until then.
 */
using BitBenderGames;
using garvoVo.Logic.TXM.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player Score Data class
/// </summary>
public class PlayerScoreData : MonoBehaviour
{
    [SerializeField]
    private Image FactionImage;

    [SerializeField]
    private Text ScoreText;

    [SerializeField]
    private Text AirText;

    [SerializeField]
    private Text EarthText;

    [SerializeField]
    private Text FireText;

    [SerializeField]
    private Text WaterText;

    [SerializeField]
    private Text AdditionalText;

    [SerializeField]
    private Text TotalText;

    [SerializeField]
    private GameObject EndgameParts;

    [SerializeField]
    private Text PlayerName;

    [SerializeField]
    private Image EndFactionImage;

    [SerializeField]
    private RawImage PlayerImage;

    [SerializeField]
    private Text OldRank;

    [SerializeField]
    private Text NewRank;

    [SerializeField]
    private Text OldRankLabel;

    [SerializeField]
    private Text NewRankLabel;

    [SerializeField]
    private Text Rank;

    /// <summary>
    /// Initializes the score information
    /// </summary>
    /// <param name="player">the player the information is about</param>
    public void Init(garvoVo.Logic.TXM.Model.Player player)
    {
        this.EndgameParts.SetActive(false);
        this.FactionImage.gameObject.SetActive(true);
        // Only the first child is despawned, so a repeated Init replaces the animation it spawned
        // before.
        if (this.FactionImage.transform.childCount > 0)
        {
            TrashMan.despawn(this.FactionImage.transform.GetChild(0).gameObject);
        }

        // For FactionType.None no animation is spawned, so the faction image is left with no
        // child.
        if (player.Faction != FactionType.None)
        {
            var spawned = TrashMan.spawn(PrefabHolder._.GetFactionAnimationPrefab(player.Faction), Vector3.zero, Quaternion.identity);
            // The animation plays only when the quality setting is on; otherwise its Animator
            // stays disabled.
            spawned.GetComponent<Animator>().enabled = QualityManager._.QualitySetting;
            spawned.transform.SetParent(this.FactionImage.transform);
            spawned.transform.localPosition = Vector3.zero;
            spawned.transform.localScale = Vector3.one;
            // Zero offsets put the animation's edges on its anchors, so it fills the faction image
            // when those anchors stretch.
            spawned.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            spawned.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }

        // Score is formatted with the invariant culture, while the breakdown values below use the
        // current culture.
        this.ScoreText.text = player.Score.ToString(System.Globalization.CultureInfo.InvariantCulture);
        this.AirText.text = player.ScoreDetail.CultScores[RessourceType.CultAir].ToString();
        this.EarthText.text = player.ScoreDetail.CultScores[RessourceType.CultEarth].ToString();
        this.FireText.text = player.ScoreDetail.CultScores[RessourceType.CultFire].ToString();
        this.WaterText.text = player.ScoreDetail.CultScores[RessourceType.CultWater].ToString();
        this.AdditionalText.text = player.ScoreDetail.AreaScore.ToString();
        this.TotalText.text = player.ScoreDetail.TotalScore.ToString();

        this.OldRank.text = "...";
        this.NewRank.text = "...";
    }

    /// <summary>
    /// Initializes Endgame Info
    /// </summary>
    /// <param name="player">the player</param>
    /// <param name="gamerank">the rank in the game</param>
    /// <param name="local">is the game local</param>
    public void InitEndGame(garvoVo.Logic.TXM.Model.Player player, int gamerank, bool local)
    {
        this.EndgameParts.SetActive(true);
        this.FactionImage.gameObject.SetActive(false);

        this.ScoreText.text = player.Score.ToString(System.Globalization.CultureInfo.InvariantCulture);
        this.AirText.text = player.ScoreDetail.CultScores[RessourceType.CultAir].ToString();
        this.EarthText.text = player.ScoreDetail.CultScores[RessourceType.CultEarth].ToString();
        this.FireText.text = player.ScoreDetail.CultScores[RessourceType.CultFire].ToString();
        this.WaterText.text = player.ScoreDetail.CultScores[RessourceType.CultWater].ToString();
        this.AdditionalText.text = player.ScoreDetail.AreaScore.ToString();
        this.TotalText.text = player.ScoreDetail.TotalScore.ToString();
        // A dropped-out player gets the dropped-out suffix even if also an AI; the AI suffix
        // applies only otherwise.
        if (player.DroppedOut)
        {
            this.PlayerName.text = player.Name + "(Dropped Out)";
        }
        else if (player.IsAI)
        {
            this.PlayerName.text = player.Name + "(AI)";
        }
        else
        {
            this.PlayerName.text = player.Name;
        }

        this.EndFactionImage.sprite = PrefabHolder._.GetFactionImage(player.Faction);

        ProfilePicsRepo._.GetProfilePic(player.ImageUrl).Done(tuple => this.PlayerImage.texture = tuple.Item2);
        // gamerank is zero-based, so 0 is shown as 1.
        this.Rank.text = (gamerank + 1).ToString();

        // The old and new rank texts and their labels are hidden for local games and shown
        // otherwise.
        this.OldRank.gameObject.SetActive(!local);
        this.NewRank.gameObject.SetActive(!local);
        this.OldRankLabel.gameObject.SetActive(!local);
        this.NewRankLabel.gameObject.SetActive(!local);
    }

    /// <summary>
    /// Updates the ranking
    /// </summary>
    /// <param name="oldrank">the old rank</param>
    /// <param name="newrank">the new rank</param>
    public void UpdateRanking(int oldrank, int newrank)
    {
        // Replaces the "..." placeholders that Init set.
        this.OldRank.text = oldrank.ToString();
        this.NewRank.text = newrank.ToString();
    }
}
