/*
 * Holds league and rank text meshes; Setup receives challenge data and a score but sets nothing.
 */
using UnityEngine;
using BriraVel;
using IQ;

public class WeeklyChallengeInfo : MonoBehaviour
{
    public tk2dTextMesh League;
    public tk2dTextMesh Rank;

    public void Setup(WeeklyChallengeData weeklyData, int score)
    {
    }
}
