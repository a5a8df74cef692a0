/*
 * Memberless type tagged with ConfigParametr; unlike the other tagged parameters, it does not
 * derive from Parametr.
 */
namespace MyBear.Character
{
    [ConfigParametr]
    public class Age
    {
        
    }
}
