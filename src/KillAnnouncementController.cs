/*
 * Shows an announcement by switching its sprite to the given name and writing the value into its
 * text mesh.
 */
using UnityEngine;

public class KillAnnouncementController : MonoBehaviour {
	public tk2dSprite Announcement;
	public tk2dTextMesh Value;
	
	public void Setup(int value, string spriteName) { 
		Announcement.SetSprite(spriteName);
		Value.text = value.ToString(); 
	}
}
