/*
 * Parameter with no behavior beyond Parametr; ActionsHandler routes config deltas to it by its
 * runtime type.
 */
using UniRx;

namespace MyBear.Character
{
    [ConfigParametr]
    public class Hunger : Parametr
    {
       
        
        
    }
}
