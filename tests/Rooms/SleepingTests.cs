/*
 * Follows the sleep cycle that the bedroom lamp drives: the fatigue state's InBed and Sleeping
 * flags, the bear's Sleep animator flag, the lamp's light effect and sounds, and the global shader
 * colour that tints the scene. StartInBedroom saves a chosen fatigue and walks to the bedroom, and
 * AssertTint compares the global colour channel by channel.
 */
using Host;
using MyBear.Enums;
using UnityEngine;
using Xunit;

namespace Tests.Rooms
{
    // The bedroom lamp puts the bear to bed and wakes it; the scene's tint follows day and night.
    public class SleepingTests : RoomTest
    {
        private static readonly Color Night = new Color(0.3f, 0.3f, 0.5f, 1);

        private const string Lamp = "Bedroom/Lamp/Lamp_1(Clone)";

        /// <summary>
        /// This is the global shader colour the day/night controller sets, and it is white in
        /// daytime.
        /// </summary>
        private static Color Tint { get { return Shader.GetGlobalColor("_ColorToApply"); } }

        private static void AssertTint(Color expected)
        {
            var tint = Tint;
            // The four channel differences are summed and must stay under 0.001. On failure, the
            // message shows the actual colour.
            Assert.True(Mathf.Abs(tint.r - expected.r) + Mathf.Abs(tint.g - expected.g) + Mathf.Abs(tint.b - expected.b) + Mathf.Abs(tint.a - expected.a) < 0.001f, tint.ToString());
        }

        private void StartInBedroom(float fatigue = 50)
        {
            Start(s => s.CharacterParams.Fatigue.Value = fatigue);
            Game.Run("click Playroom/BedroomDoor");
        }

        [Fact]
        public void TheLampPutsTheBearToBedAndWakesIt()
        {
            StartInBedroom();

            Game.Run("click " + Lamp);
            Assert.True(Provider.Fatigue.InBed && Provider.Fatigue.Sleeping);
            Assert.True(Bear.Handler["Sleep"]);
            // Going to bed switches the lamp's light effect off, and it comes back on when the
            // bear wakes.
            Assert.Null(GameObject.Find(Lamp + "/Fx_Light_On"));
            Assert.Equal(Animator.StringToHash("Base Layer.Tapped"), GameHost.Find(Lamp).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash);
            Assert.Contains("SFX0043_Sleep", StandInHost.PlayedSounds);

            Game.Run("wait 1");
            Game.Run("click " + Lamp);
            Assert.False(Provider.Fatigue.InBed || Provider.Fatigue.Sleeping);
            Assert.False(Bear.Handler["Sleep"]);
            Assert.NotNull(GameObject.Find(Lamp + "/Fx_Light_On"));
            // Each tap plays one lamp sound, so there are two after going to bed and waking.
            Assert.Equal(2, System.Linq.Enumerable.Count(StandInHost.PlayedSounds, s => s == "SFX0042_Lamp"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void NightFallsOverASecondWhenTheBearGoesToBed()
        {
            StartInBedroom();
            AssertTint(Color.white);

            Game.Run("click " + Lamp);
            Game.Run("wait 0.5");
            // Half a second in, red must lie between 0.4 and 0.9, so the fade from 1 toward 0.3 is
            // under way but not done.
            Assert.InRange(Tint.r, Night.r + 0.1f, 0.9f);
            Game.Run("wait 0.6");
            AssertTint(Night);
        }

        [Fact]
        public void ABearInBedIsStillAsleepAtTheNextStart()
        {
            StartInBedroom();
            Game.Run("click " + Lamp);
            Game.Run("quit");

            Game = new Host.GameHost(StandInHost.PersistentDataPath).PastSplash();
            Game.Run("frames 30");
            Assert.True(Provider.Fatigue.InBed && Provider.Fatigue.Sleeping);
            AssertTint(Night);
            Game.Run("click Playroom/BedroomDoor");
            Assert.Null(GameObject.Find(Lamp + "/Fx_Light_On"));
            Assert.True(Bear.Handler["Sleep"]);
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheBearWakesByItselfWhenFullyRested()
        {
            // At fatigue 99, 61 s in bed are enough to reach 100, at which point the bear gets up
            // by itself and stays in the bedroom.
            StartInBedroom(99);
            Game.Run("click " + Lamp);

            Game.Run("wait 61");
            Assert.Equal(100, Provider.Fatigue.Value);
            Assert.False(Provider.Fatigue.InBed || Provider.Fatigue.Sleeping);
            Assert.NotNull(GameObject.Find(Lamp + "/Fx_Light_On"));
            Assert.Equal(EnviromentEnum.Bedroom, Rooms.CurrentState);
        }

        [Fact]
        public void TheDayNightTesterTintsTheSceneByName()
        {
            Start();

            // The call command invokes ChangeTimeOfDayByName on the NightTime object with the
            // argument Night.
            Game.Run("call NightTime NightTimeController.ChangeTimeOfDayByName Night");
            Game.Run("wait 1.1");
            AssertTint(Night);
        }
    
        [Fact]
        public void ABearWokenWhileTheGameWasClosedStartsOutOfBed()
        {
            // The save is in bed but not sleeping, and after start the bear is out of bed and the
            // scene is in daylight.
            Start(s => s.CharacterParams.Fatigue.InBed = true);

            Assert.False(Provider.Fatigue.InBed);
            AssertTint(Color.white);
            Game.Run("click Playroom/BedroomDoor");
            Assert.NotNull(GameObject.Find(Lamp + "/Fx_Light_On"));
        }
    }
}
