// Stand-in only: the host's call that loads an animator controller from JSON. Shape (optional keys in brackets):
// { "name": "Bird",
//   "parameters": [ { "name": "Up", "type": "Bool|Float|Int|Trigger", ["default": false|0.5] } ],
//   "layers": [ { ["name": "Base Layer"], ["defaultState": first state],
//     "states": [ { "name": "Idle", ["tag": ""], ["length": 1 (s)], ["loop": false], ["speed": 1],
//                   ["speedParameter": float parameter multiplying speed], ["clip": clip name, default the state name],
//                   ["behaviours": [ "TypeName" | { "type": "TypeName", "serializedField": value } ]] } ],
//     "transitions": [ { "from": "Idle" | "Any", "to": "Up", ["exitTime": normalized time], ["duration": 0 (s)],
//                        ["conditions": [ { "parameter": "Up", "mode": "If|IfNot|Greater|Less|Equals|NotEqual", ["threshold": 0] } ]] } ] } ] }
// Full path of a state: "<layer name>.<state name>". Triggers are consumed by the transition that uses them.
using Newtonsoft.Json;

namespace UnityEngine
{
    public static partial class StandInHost
    {
        public static RuntimeAnimatorController LoadAnimatorController(string json)
        {
            var data = JsonConvert.DeserializeObject<ControllerData>(json).Prepare();
            return new RuntimeAnimatorController { data = data, name = data.name };
        }
    }
}
