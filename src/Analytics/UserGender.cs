/*
 * User gender values with explicit numbers: None is 0, Male is 1, Female is 2.
 */
namespace Analytics
{
    public enum UserGender
    {
        None = 0,
        Male = 1,
        Female = 2
    }
}
