/*
 * Fills the fly intro panel with an uppercase localised name and an info line, both looked up from
 * the fly's type key. A null fly is logged and leaves the texts unchanged.
 */
using UnityEngine;

using NDF;
using BriraVel;

public class FlyIntroGUIController : MonoBehaviour {
	public tk2dTextMesh FlyName;
	public tk2dTextMesh FlyInfo;
	
	public void Setup(FlyBase fly) {
		
		if(fly == null) {
			NDF.Debug.Log("FlyIntroGUIController.Setup fly was null.");
			return;
		}
		
		FlyName.text = Localizator.GetValueByKey(fly.FlyType, Localizator.FormattingStyle.UPPERCASE);
		FlyInfo.text = Localizator.GetValueByKey(fly.FlyType+"_info");
		
	}
}
