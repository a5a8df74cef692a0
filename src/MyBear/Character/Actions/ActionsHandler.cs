/*
 * Routes game actions to character parameters. Any ActionEnum pushed into Subject is matched
 * against the parameter config. Each config entry for that action sends its Delta to the
 * registered Parametr whose runtime type matches the entry's Type name. Parameters must be added
 * with RegisterParametr, and Start must run (it reads the config and subscribes) before actions
 * are pushed.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Enums;
using MyBear.Game;
using UniRx;
using UnityEngine;

namespace MyBear.Character.Actions
{
    public class ActionsHandler : DependencyObject
    {
        private global::Config.MyBearConfig.ParametrConfig _parametrConfig;
        
        /// <summary>
        /// Public entry point for actions. Start adds the only subscriber, and a plain Rx Subject
        /// does not replay, so values pushed before Start are not handled.
        /// </summary>
        public ISubject<ActionEnum> Subject = new Subject<ActionEnum>();
        
        private List<Parametr> _parametrs = new List<Parametr>();
        
        [UnityDI.Dependency]
        public UI.ConfigProviderProxy ConfigProviderProxy { get; set; }
        
        public void RegisterParametr(Parametr parametr)
        {
            _parametrs.Add(parametr);
        }
        
        public void Start()
        {
            _parametrConfig = ConfigProviderProxy.ConfigProvider.ParametrConfig;
            
            Subject.Subscribe(OnNext);
        }

        private void OnNext(ActionEnum actionEnum)
        {
            // Every config entry with this action is applied, so one action can change several
            // parameters.
            var actionParametrs = _parametrConfig.ActionParametrs.Where(p=>p.Action == actionEnum);
            
            foreach (var actionParametr in actionParametrs)
            {
                // The match is on exact runtime type, so subclasses do not match. Type.GetType
                // returns null for a name it cannot resolve, and then nothing matches. If two
                // instances of one type are registered, the first one gets the delta.
                var parametr = _parametrs.FirstOrDefault(p => p.GetType() == System.Type.GetType(actionParametr.Type));
                
                // An entry with no matching parameter is logged and skipped; the remaining entries
                // still apply.
                if (parametr == null)
                {
                    Debug.Log("Неправильно заполнен конфиг");
                }
                
                if (parametr != null)
                    parametr.Subject.OnNext(actionParametr.Delta);
            }
        }
    }
}
