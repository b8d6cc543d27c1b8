/// <summary>
/// Adds Duration seconds to the player's slowdown time on each pickup, so pickups stack, and
/// announces a fixed unlocalized title.
/// </summary>
public class ItemSlowDown : ItemBase
{
    public float Duration = 5.0f;

    protected override void OnPickUp(PlayerCore player)
    {
        player.SlowdownDuration += Duration;
        base.OnPickUp(player);
    }

    protected override void OnAnnounce(AnnouncementController announcer, string spriteName)
    {
        string title = "SLOW DOWN FLIES";
        announcer.Announce(title, string.Empty, spriteName, null, __announceDuration);
    }
}
