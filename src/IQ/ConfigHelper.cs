/*
 * Unity component that receives a JSON string of config values. If the string has an "error" key
 * it reports false to the stored callback; otherwise it hands the string to Config and reports
 * true, then removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IQ
{
	public class ConfigHelper : MonoBehaviour
	{
		private System.Action<bool> _callback;

		public void Init(System.Action<bool> aCallback)
		{
			// Init must run before ConfigCallback, which invokes this callback.
			_callback = aCallback;
		}

		public void ConfigCallback(string aResponse)
		{
            Debug.Log("Canvas replied");
            var lValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(aResponse);
            if (lValues.ContainsKey("error")) 
            {
                string lError = lValues["error"];
                Debug.Log("Config error: " + lError);
                _callback(false);
            }
            else
            {
                Config.ParseConfig(aResponse);
                _callback(true);
            }
			Destroy(this);
		}

		public void OnDestroy()
		{
			Debug.Log("I'm done. Bye!");
		}
	}
}
