/*
 * Shows queued announcements one at a time. Announce only enqueues. Update applies the next entry
 * once _timer passes MinimunInterval, then animates a shrink-in and fade-out until that entry's
 * Duration runs out and Root is switched off. A single _timer, reset by each applied entry, drives
 * both the interval check and the animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnnouncementController : MonoBehaviour
{
    /// <summary>
    /// Snapshot of one Announce call, held in the queue until Update applies it.
    /// </summary>
    private class Announcement
    {
        public string Message;
        public string Info;
        public string IconName;
        public string InfoIconName;
        public float Duration;
        public bool ExtraGayness;
    }

    public GameObject Root;
    public tk2dTextMesh TextAnnouncement;
    public tk2dSprite SpriteAnnouncementIcon;
    public tk2dTextMesh TextInfo;
    public tk2dSprite SpriteInfoIcon;
    public tk2dSprite Gayness;
    public float MinimunInterval = 0.5f;

    /// <summary>
    /// Authored text scale, captured in Awake so the pop-in factor can be multiplied onto it each
    /// frame.
    /// </summary>
    private Vector3 _textAnnouncementInitialScale;
    private float _duration;
    private bool _extraGayness;
    private float _timer;
    private Queue<Announcement> _annoucementQueue;

    private void Awake()
    {
        _textAnnouncementInitialScale = TextAnnouncement.scale;
        _annoucementQueue = new Queue<Announcement>(8);
    }

    private void Update()
    {
        // A waiting entry replaces the current one as soon as _timer passes MinimunInterval, even
        // if the current Duration has not ended; with the default 1 s duration and 0.5 s interval,
        // a second queued message cuts the first short at about 0.5 s.
        if (_annoucementQueue.Count > 0 && _timer > MinimunInterval)
            ApplyAnnoucement(_annoucementQueue.Dequeue());

        // _duration starts at 0, so Root stays hidden until the first entry is applied.
        if (_timer < _duration)
        {
            Root.SetActive(true);
            // Fades out over the last third of a second: with Duration 1 at _timer 0.8, alpha is
            // (1 - 0.8) * 3 = 0.6.
            var alpha = Mathf.Clamp((_duration - _timer) * 3f, 0f, 1f);
            // Starts at twice the authored size and shrinks to normal by _timer = 1/7 s, then
            // stays at 1.
            var scale = Mathf.Max(1f, 2f - _timer * 7f);
            var s = new Vector3(scale, scale, 1f);
            s.Scale(_textAnnouncementInitialScale);
            TextAnnouncement.scale = s;
            var color = new Color(1f, 1f, 1f, alpha);
            TextAnnouncement.color = color;
            SpriteAnnouncementIcon.color = color;
            TextInfo.color = color;
            SpriteInfoIcon.color = color;
            // The Gayness sprite gets 60% of the shared alpha and is shown only for entries
            // flagged with extraGayness.
            color.a *= 0.6f;
            Gayness.color = color;
            Gayness.gameObject.SetActive(_extraGayness);
        }
        else
            Root.SetActive(false);
        // _timer keeps counting after Duration ends, which is what lets the next queued entry pass
        // the interval check.
        _timer += Time.deltaTime;
    }

    public void Announce(string message, string info = "", string iconName = null, string infoIconName = null, float duration = 1f, bool extraGayness = false)
    {
        _annoucementQueue.Enqueue(new Announcement
        {
            Message = message,
            Info = info,
            IconName = iconName,
            InfoIconName = infoIconName,
            Duration = duration,
            ExtraGayness = extraGayness
        });
    }

    private void ApplyAnnoucement(Announcement annoucement)
    {
        TextAnnouncement.text = annoucement.Message;
        TextInfo.text = annoucement.Info;
        _timer = 0f;
        _duration = annoucement.Duration;
        _extraGayness = annoucement.ExtraGayness;

        // A null or empty icon name hides the sprite instead of setting it.
        if (string.IsNullOrEmpty(annoucement.IconName))
            SpriteAnnouncementIcon.gameObject.SetActive(false);
        else
        {
            SpriteAnnouncementIcon.gameObject.SetActive(true);
            SpriteAnnouncementIcon.SetSprite(annoucement.IconName);
        }

        if (string.IsNullOrEmpty(annoucement.InfoIconName))
            SpriteInfoIcon.gameObject.SetActive(false);
        else
        {
            SpriteInfoIcon.gameObject.SetActive(true);
            SpriteInfoIcon.SetSprite(annoucement.InfoIconName);
        }
    }
}
