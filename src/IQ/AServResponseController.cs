/*
 * Maps an AServ message type to one shared controller, made by reflection on first request and
 * cached after that. Both lookups end in GetControllerByName with a lowercased full type name:
 * GetController("user") and GetController<AServUserController>() both give
 * "iq.aservusercontroller" and so share one instance. The type is resolved through
 * IQ.iqResponseController and built with its IQFront constructor. An unknown name logs a warning,
 * returns null and is not cached, so every later request looks it up and warns again.
 */
using System;
using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// Finds the controller for an AServ message type ("user" gives IQ.AServUserController), and
    /// keeps one instance of each. Unknown names give null.
    /// </summary>
    public class AServResponseController
    {
        private IDictionary<string, IServerController> controllers;

        public AServResponseController(IQFront aIQ)
        {
            controllers = new Dictionary<string, IServerController>();
            IQ = aIQ;
        }

        public IQFront IQ { get; private set; }

        public IServerController GetController(string aType)
        {
            return GetControllerByName(string.Format("{0}.AServ{1}Controller", GetType().Namespace, aType).ToLower());
        }

        public T GetController<T>() where T : IServerController
        {
            return (T)GetControllerByName(typeof(T).ToString().ToLower());
        }

        private IServerController GetControllerByName(string aName)
        {
            IServerController result;
            if (!controllers.TryGetValue(aName, out result))
            {
                Type controllerType = IQ.iqResponseController.GetTypeByName(aName);
                if (controllerType != null)
                {
                    result = (ServerController)Activator.CreateInstance(controllerType, new object[] { IQ });
                    controllers[aName] = result;
                }
                else
                {
                    UnityEngine.Debug.LogWarning("Unknown AServ type: " + aName);
                }
            }
            return result;
        }
    }
}
