/*
 * Shared audio flags: ActiveHintWithVoice is set once a voiced highlight hint has started to play.
 */
namespace MyBear
{
    public static class AudioProvider
    {
        public static bool ActiveHintWithVoice { get; set; }
    }
}
