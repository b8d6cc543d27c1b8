/// <summary>
/// Holds five combo tiers, each with a value threshold, an integer reward and a timeout, plus two
/// score multipliers.
/// </summary>
public class ComboSettings
{
    public Level Base;
    public Level MultiKill;
    public Level MegaKill;
    public Level UltraKill;
    public Level MonsterKill;
    public float BaseScoreMultiplier;
    public float ComboBonusMultiplier;

    public class Level
    {
        public float ValueTreshold;
        public int Reward;
        public float Timeout;
    }
}
