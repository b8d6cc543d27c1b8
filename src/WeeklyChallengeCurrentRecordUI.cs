/*
 * Shows the weekly challenge score, polling it every frame and rewriting the text only when it
 * changes.
 */
using BriraVel;
using UnityEngine;

public class WeeklyChallengeCurrentRecordUI : MonoBehaviour
{
    public tk2dTextMesh Record;
    
    /// <summary>
    /// -1 forces the first frame to write the text.
    /// </summary>
    private int _recordCache = -1;

    private void Update()
    {
        var score = WeeklyChallengeHelper.GetCurrentScore();
        if (score != _recordCache)
        {
            _recordCache = score;
            Record.text = score.ToString();
        }
    }
}
