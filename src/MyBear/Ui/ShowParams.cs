/*
 * How UiController.ShowWindow treats a window: stack, hide lists, layer, blocks and replay-kit handling.
 */
namespace MyBear.Ui
{
    public class ShowParams
    {
        public bool PutInStack = true;
        public bool PutInHideList;
        public bool DownLayer;
        public bool Render3D;
        public bool BlockNewLevelShow = true;
        public bool BlockGrade;
        public bool BlockVoiceListener = true;
        public bool ChangeStateToEmpty = true;
        public bool BlockAnimationSounds = true;
        public bool HidePreviousWindows = true;
        public bool AllowReplayKit;
        public bool ShowReplayKitButton;
    }
}
