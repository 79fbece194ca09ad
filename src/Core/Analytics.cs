using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Core {

    public static class Analytics {

        /// <summary>
        /// Writes the event and its parameters to the log.
        /// </summary>
        public static void Log(string name, Dictionary<string, object> parameters) {
            Debug.Log("Analytics: " + name + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
