/*
 * Moves a fly along the AIAdvancer's path at -Velocity while adding a vertical sine wave.
 */
using UnityEngine;

[RequireComponent(typeof(AIAdvancer))]
public class FlyRed : FlyBase
{
  private AIAdvancer _advancer;
  private float _timerVariance;
	
  private float WaveAmplitude = 4f;
	private float WaveLength = 2f;
  
  protected override void OnAwake()
  {
    _advancer = GetComponent<AIAdvancer>();
  }
  
  protected override void OnSetup()
  {
    _advancer.Setup(-Velocity);
    _timerVariance = Random.value * 1000f;
  }
  
  protected override void OnAliveUpdate()
  {
    // The period is 2 × WaveLength (4 s) with amplitude 4, and the random phase keeps flies out of
    // step with each other.
    float fly_y = Mathf.Sin((Timer + _timerVariance) * Mathf.PI / (WaveLength)) * WaveAmplitude;
    Transform.position = _advancer.AdvancePosition + new Vector3(0f, fly_y, 0f);
  }

}
