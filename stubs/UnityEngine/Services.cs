// Stand-ins for UnityEngine.Analytics (prints each event) and UnityEngine.PostProcessing (a
// Behaviour that only holds whether it is on).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void LevelStart(string levelName, IDictionary<string, object> eventData) => Print("level_start", levelName, eventData);

        public static void LevelComplete(string levelName, IDictionary<string, object> eventData) => Print("level_complete", levelName, eventData);

        static void Print(string name, string level, IDictionary<string, object> data) =>
            Engine.Print("[analytics] " + name + " " + level + (data == null ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }
}
