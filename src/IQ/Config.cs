using UnityEngine;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IQ
{
	public static class Config
	{
		public static bool DOWNLOAD_ASSETS_IN_EDITOR = true;

		public static string ASSET_HOST = "iq-static.sydetix.net";

        public const string OG_OBJECT_URL = "https://iq.sydetix.com";

        public static string AssetBundleEnv
        {
            get
            {
                #if UNITY_IPHONE
                return "iOS";
                #endif
                #if UNITY_ANDROID
                return "Android";
                #endif
                #if UNITY_WEBGL
                return "WebGL";
                #endif
                return "Standalone";
            }
        }

		public static string ENV
		{
			get
			{
				#if UNITY_EDITOR
				return "editor";
				#elif UNITY_WEBGL
				return "webgl";
				#elif UNITY_IPHONE
				return "ios";
				#elif UNITY_ANDROID
				return "android";
				#endif
				return "standalone";
			}
		}
		private static string _gameName;
		public static string GAME_NAME
		{
			get { return _gameName; }
			set { _gameName = value; }
		}

        private static string _protocol = "https";
		public static string PROTOCOL
		{
			get { return _protocol; }
			set { _protocol = value; }
		}

		private static string _appID;
		public static string APP_ID
		{
			get { return _appID; }
			set { _appID = value; }
		}

		private static string _appNamespace;
		public static string APP_NAMESPACE
		{
			get { return _appNamespace; }
			set { _appNamespace = value; }
		}
		
		private static string _appReadScope;
		public static string APP_READ_SCOPE
		{
			get { return _appReadScope; }
			set { _appReadScope = value; }
		}

		private static string _appPublishScope;
		public static string APP_PUBLISH_SCOPE
		{
			get { return _appPublishScope; }
			set { _appPublishScope = value; }
		}

		private static string _bundlePrefix;
		public static string BUNDLE_PREFIX
		{
			get { return _bundlePrefix; }
			set { _bundlePrefix = value; }
		}

		public static string ACHIEVEMENT_BUNDLE_TAG = "graphics/achievements";
		public static string ACHIEVEMENT_DIR = "assets/resources/achievements/";
		
		public static string ACHIEVEMENT_BUNDLE_URL = "https://iq-static.sydetix.net/static/bubbles/assets/AssetBundles/" + Config.AssetBundleEnv + "/achievements";

		
        private static string _googleLicenceKey;
        public static string GOOGLE_LICENCE_KEY
        {
            get
            {
                return _googleLicenceKey;
            }
            set
            {
                _googleLicenceKey = value;
            }
        }

        
		public static string THEME_BUNDLE_URL = "https://iq-static.sydetix.net/static/bubbles/assets/AssetBundles/" + Config.AssetBundleEnv + "/themes";
		public static string THEME_DIR = "assets/resources/themes/";

		public const string APP_REQUEST_ID_NAME = "apprequest_id";

        public static string TICKET { get { return SrcParams["ticket"]; } }

		public static string STATICDOMAIN { get { return "iq-static.sydetix.net"; } }

		private static string _apiDomain = "iq.sydetix.com";
		public static string APIDOMAIN { get { return _apiDomain; } set { _apiDomain = value; } }
		
		public static string BASEURL { get { return SrcParams["baseurl"]; } }

        public static string CALLBACK { get { return SrcParams["callback"]; } }

        public static string CLIENT_VERSION { get { return "1"; } }
				
		private static Dictionary<string, string> _SrcParams = null;

        public static bool VerifyConfig()
        {
            List<string> lRequired = new List<string>();
            List<string> lOptional = new List<string>();

            if (IQ.Config.ENV == null)
                lRequired.Add("ENV");
            if (IQ.Config.GAME_NAME == null)
                lRequired.Add("GAME_NAME");
            if (IQ.Config.PROTOCOL == null)
                lRequired.Add("PROTOCOL");
            if (IQ.Config.APP_ID == null)
                lRequired.Add("APP_ID");
            if (IQ.Config.APP_NAMESPACE == null)
                lRequired.Add("APP_NAMESPACE");
            if (IQ.Config.APP_READ_SCOPE == null)
                lRequired.Add("APP_READ_SCOPE");
            if (IQ.Config.APP_PUBLISH_SCOPE == null)
                lRequired.Add("APP_PUBLISH_SCOPE");
            if (IQ.Config.BUNDLE_PREFIX == null)
                lRequired.Add("BUNDLE_PREFIX");
            if (IQ.Config.GOOGLE_LICENCE_KEY == null)
                lOptional.Add("GOOGLE_LICENCE_KEY");

            if (lRequired.Count > 0)
            {
                Debug.LogErrorFormat("IQ.Config has invalid configuration. Verify keys: {0}", string.Join(",", lRequired.ToArray()));
                return false;
            }

            if (lOptional.Count > 0)
            {
                Debug.LogWarningFormat("IQ.Config has optional configuration variables missing. Verify keys: {0}", string.Join(",", lOptional.ToArray()));
            }

            return true;
        }

		public static Dictionary<string, string> SrcParams
		{
			get
			{
				if (_SrcParams == null)
				{
					PopulateConfig();
				}
				return _SrcParams;
			}
		}
				
		private static void PopulateConfig()
		{
			var match = Regex.Matches(Application.srcValue, @"[\?&](([^&=]+)=([^&=#]*))");
			_SrcParams = new Dictionary<string, string>(match.Count);
			foreach (Match m in match)
			{
                _SrcParams.Add(System.Uri.UnescapeDataString(m.Groups[2].Value), System.Uri.UnescapeDataString(m.Groups[3].Value));
			}
		}

        public static void ParseConfig(string aJSONConfig)
        {
            Dictionary<string, string> lDeserializedConfig = JsonConvert.DeserializeObject<Dictionary<string, string>>(aJSONConfig);
            foreach (KeyValuePair<string, string> lValue in lDeserializedConfig)
            {
                NDF.Debug.Log("Config: "+lValue.Key+" = "+(lValue.Key == "ticket" ? "***" : lValue.Value), NDF.Debug.cat.CONFIG);
            }
            _SrcParams = lDeserializedConfig;
        }

        public static void Init(System.Action<bool> readyCallback)
        {
            readyCallback(true);
        }

	}
}
