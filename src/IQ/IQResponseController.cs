/*
 * Builds JSON for outgoing IQ messages and parses replies through one shared IQResponseConverter,
 * and maps message methods or controller types to controller instances. Controllers are found by
 * lowercased full type name. They are created through reflection with the owning IQFront as the
 * only constructor argument and cached, so each type exists once per front.
 */
using IQ.JSON;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IQ {
    public class IQResponseController {

        IQ.JSON.IQResponseConverter converter;
        private IDictionary<string, IServerController> controllers;

        private IQFront _iq;

        public IQResponseController( IQFront aIQ ) {
            converter = new IQ.JSON.IQResponseConverter();
            controllers = new Dictionary<string, IServerController>();
            _iq = aIQ;
        }

        public IQFront IQ {
            get {
                return _iq;
            }
        }

        public string GetJSON( IQ.JSON.IQMessage aMessage ) {
			return JsonConvert.SerializeObject(aMessage, converter);
        }

        public IQ.JSON.IQMessageResponse GetMessage( string aResponse ) {
            return converter.GetMessage(aResponse);
        }

        public IServerController GetController( IQ.JSON.IQMessage aMessage ) {
			// Method "stats" gives "iq.iqstatscontroller"; lowercasing the whole name makes
			// "Stats" and "stats" the same key.
			string controllerName = string.Format("{0}.IQ{1}Controller", GetType().Namespace, aMessage.method).ToLower();


			return GetController(controllerName);
		}

        public T GetController<T>() where T: IServerController {
            Type type = typeof(T);
            // For a non-generic type, ToString gives the full name, so this key matches the one
            // built from a method name.
            string controllerName = type.ToString().ToLower();
            return (T) GetController(controllerName);
        }

		/// <summary>
		/// Scans all loaded assemblies on every call. GetController caches only successful lookups,
		/// so an unknown name is rescanned and warned about each time.
		/// </summary>
		public Type GetTypeByName(string name) {
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach(var a in assemblies) {
				foreach(var t in a.GetTypes()) {
					if(t.FullName.ToLower() == name.ToLower())
						return t;
				}
			}
			return null;
		}

		public IServerController GetController( string controllerName ) {
            IServerController result;
            if(!controllers.TryGetValue( controllerName, out result )) {
				Type controllerType = GetTypeByName(controllerName);
                if(controllerType != null) {
                    // The instance is cast to ServerController, so a found type that does not
                    // derive from it throws here; its constructor must accept the IQFront.
                    result = (ServerController)Activator.CreateInstance(controllerType, new object[] { IQ });
                    controllers[ controllerName ] = result;
                } else {
                    UnityEngine.Debug.LogWarning("Unknown method type: " + controllerName);
                }
            }

			return result;

		}

    }
}
