/*
 * Declares an empty public class with no members or behavior.
 */
namespace BlockHandler
{
    public class BlockHandler
    {
        
    }
}
