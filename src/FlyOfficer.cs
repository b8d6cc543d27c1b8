/*
 * Moves a fly forward while switching its vertical direction in a square wave; once it is hurt,
 * EnrageVelocityModifier speeds up the switching and both speed components.
 */
using UnityEngine;

public class FlyOfficer : FlyBase
{
  public float EnrageVelocityModifier = 2.0f;
  
  protected override void OnSetup()
  {
    if (Data.AlternationInterval <= 0f)
    {
      Debug.LogWarning("Officer fly AlternationInterval is non-positive.");
    }
  }
  
  protected override void OnAliveUpdate()
  {
    if (EnrageVelocityModifier <= 0f)
    {
      Debug.LogWarning("Officer fly EnrageVelocityModifier is non-positive, setting it to 1.0");
      EnrageVelocityModifier = 1f;
    }
    
    float enrageModifier = Health.Factor < 1f ? EnrageVelocityModifier : 1f;
    // Example: AlternationInterval 2, no enrage and Timer+Seed 3.4 give 1.4, which is above the
    // half of 1, so it climbs.
    float dir = ((Timer + Seed) * enrageModifier) % Data.AlternationInterval;
    float half = Data.AlternationInterval * 0.5f;
    
    _velocity.y = (dir > half) ? 1f : -1f;
    _velocity.y *= Data.SecondaryVelocity * enrageModifier;
    _velocity.x = Velocity * enrageModifier * DifficultyModifier;
    base.OnAliveUpdate();
  }

}
