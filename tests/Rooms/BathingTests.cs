/*
 * Tests the bathroom's two substates through host commands, drags and taps. In the bath, soap
 * lathers the bear and the shower, a belly tap or a shake removes the lather. At the washbasin,
 * the vacuum and brush each clean part of the face. Each test enters through StartInBathroom,
 * which seeds body and face purity and opens the bathroom door. The tests then check purity,
 * experience, soft coins, sounds, animator flags and analytics events. Several tests pin down the
 * pay rules: each tool pays once per session, and a held-still or too-quick tool does nothing.
 */
using System.Linq;
using Host;
using MyBear.Animation.Character;
using MyBear.Enums;
using MyBear.Store;
using MyBear.UI.View.Bathroom;
using Rewards;
using UnityEngine;
using Xunit;

namespace Tests.Rooms
{
    // The bath (soap and shower) and the washbasin (face vacuum and brush), and the coins they pay.
    public class BathingTests : RoomTest
    {
        /// <summary>
        /// Drop point on the bear's body for the soap. Moving away from this point is what keeps
        /// adding lather.
        /// </summary>
        private static readonly Vector3 Body = new Vector3(-1, -1, 1.5f);

        /// <summary>
        /// The face purity is also split between the two tools: ValueBrush and ValueCleaner each
        /// get half. For example, face 50 gives 25 and 25, and face 0 gives 0 and 0.
        /// </summary>
        private void StartInBathroom(float purity, float face = 100)
        {
            Start(s =>
            {
                s.CharacterParams.Purity.Value = purity;
                s.CharacterParams.PurityFace.Value = face;
                s.CharacterParams.PurityFace.ValueBrush = s.CharacterParams.PurityFace.ValueCleaner = face / 2;
            });
            Game.Run("click Playroom/BathroomDoor");
        }

        /// <summary>
        /// Soft coins. Every sum starts from 50, the balance that a session with no reward leaves
        /// (see TheShowerPaysNothingWithoutAFullLather).
        /// </summary>
        private static int Money { get { return Provider.Money.GetMoneyVal(Currencies.Soft); } }

        private static SoapsudsPlace Suds { get { return Object.FindObjectOfType<SoapsudsPlace>(); } }

        /// <summary>
        /// Target for the face tools: 0.1 above the face object and offset 1.5 along z, like the
        /// other drop points.
        /// </summary>
        private static Vector3 Face { get { return GameHost.Find("Wath/Face").transform.position + new Vector3(0, 0.1f, 1.5f); } }

        // Takes the vacuum to the face and holds it there while the dirt shakes loose.
        private void Vacuum()
        {
            var cleaner = Object.FindObjectOfType<Cleaner>().gameObject;
            // Three drags are needed. A single drag with the same wait leaves all the dirt, as
            // AQuickPassOfTheVacuumLeavesTheDirt shows.
            DragTo(cleaner, Face);
            DragTo(cleaner, Face);
            DragTo(cleaner, Face);
            Game.Run("wait 0.5");
        }

        private void Soap()
        {
            DragTo(Object.FindObjectOfType<Soap>().gameObject, Body);
            // Two frames let the lather and the reward register before the tests assert.
            Game.Run("frames 2");
        }

        [Fact]
        public void TheBathtubOpensTheBathWithItsToolsAndABackButton()
        {
            StartInBathroom(40);

            Game.Run("click Bathroom/Bathtub");
            Assert.Equal(EnviromentEnum.Bath, Rooms.CurrentState);
            Assert.NotNull(GameHost.Find("Bath/Inventory/Soap(Clone)"));
            Assert.NotNull(GameHost.Find("Bath/Inventory/Shower"));
            // The main interface's hideable part is hidden while in the bath and returns on Back.
            Assert.Null(GameObject.Find("UiController/MainInterface(Clone)/Hideable"));
            Game.Run("click UiController/SubstateBack(Clone)/Back");
            Assert.Equal(EnviromentEnum.Bathroom, Rooms.CurrentState);
            Assert.Null(GameObject.Find("UiController/SubstateBack(Clone)"));
            Assert.NotNull(GameObject.Find("UiController/MainInterface(Clone)/Hideable"));
            // Leaving the bath removes the soap, so a later visit starts with a fresh one.
            Assert.Empty(Object.FindObjectsOfType<Soap>());
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void SoapLathersTheBearClean()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");

            Soap();
            // One soap drag from purity 40 is expected to give at least three lather spots, full
            // purity, 2 experience and 6 coins.
            Assert.True(Suds.Count >= 3);
            Assert.Equal(100, Provider.Purity.Value);
            Assert.Equal(2, Provider.Experience.Value);
            Assert.True(Bear.Handler["Is_soaped"]);
            Assert.Equal(50 + 6, Money);
            Assert.Contains(StandInHost.AnalyticsEvents, e => e.Name == "Soft_Plus" && e.Parameters.ContainsKey("Soft_Plus_BathRoom_Bath_Soap_max"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheShowerRinsesTheLatherOff()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");
            Soap();

            // The shower clears all suds at once and pays another 6, for 62 in all.
            DragTo(Object.FindObjectOfType<Shower>().gameObject, new Vector3(-1, 1, 2));
            Assert.Equal(0, Suds.Count);
            Assert.True(Bear.Handler["Taking_shower"]);
            Assert.NotNull(GameObject.Find("Bath/CleanEffect/cleanFx"));
            Assert.Equal(50 + 6 + 6, Money);
            // After half a second the shower has finished: the soaped and shower flags are
            // cleared, Finish_shower is set, and the body's suds are destroyed.
            Game.Run("wait 0.5");
            Assert.False(Bear.Handler["Is_soaped"] || Bear.Handler["Taking_shower"]);
            Assert.True(Bear.Handler["Finish_shower"]);
            Assert.Empty(GameHost.Find("Bath/Soapsuds/Body").GetComponentsInChildren<Soapsud>());
            Assert.Empty(StandInHost.Errors);

            // The report count is taken before the second shower, so any new report would show up.
            var reports = StandInHost.AnalyticsEvents.Count(e => e.Name == "Soft_Plus");
            // Showering the clean bear again pays and reports nothing more.
            DragTo(Object.FindObjectOfType<Shower>().gameObject, new Vector3(-1, 1, 2));
            Assert.Equal(50 + 6 + 6, Money);
            Assert.Equal(reports, StandInHost.AnalyticsEvents.Count(e => e.Name == "Soft_Plus"));
        }

        private static bool BearIn(string state)
        {
            // Compares the hash of the full state path under the Body_anim layer name with layer
            // 0's current state. This is true only once the animator has actually entered that
            // state.
            return Animator.StringToHash("Body_anim." + state) == Bear.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        }

        [Fact]
        public void TappingTheLatheredBearShakesTheLatherOff()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");
            Soap();
            Assert.True(BearIn("is_soaped"));

            // Once the soap is back in its place, a finger on the belly, below the middle of the screen.
            Game.Run("wait 0.5");
            // A tap on the lathered bear starts the shaking animation, drops the soaped flag and
            // removes the lather.
            Game.Run("touch 540 780");
            Assert.True(BearIn("shaking"));
            Assert.True(Bear.Handler["Shaking"]);
            Assert.False(Bear.Handler["Is_soaped"]);
            Assert.Equal(0, Suds.Count);
            Game.Run("wait 0.5");
            Assert.Empty(GameHost.Find("Bath/Soapsuds/Body").GetComponentsInChildren<Soapsud>());
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void TheVacuumSucksTheDirtOffTheFace()
        {
            // Body clean and face fully dirty: the cleaner's half starts at 0 and four dirt
            // objects are on the face.
            StartInBathroom(100, 0);
            Game.Run("click Bathroom/Washbasin");
            Assert.Equal(4, Object.FindObjectsOfType<FaceObject>().Length);

            Vacuum();
            // Each dirt object plays one vacuum sound. The cleaner's half goes from 0 to 50, and
            // the vacuum pays 10 coins.
            Assert.Empty(Object.FindObjectsOfType<FaceObject>());
            Assert.Equal(50, Provider.PurityFace.Value);
            Assert.Equal(4, StandInHost.PlayedSounds.Count(s => s == "SFX0047_Vac"));
            Assert.Equal(50 + 10, Money);
            Assert.Empty(StandInHost.Errors);
        }

        private static void Brush()
        {
            var brush = Object.FindObjectOfType<Brush>().gameObject;
            DragTo(brush, Face);
            // The second drag moves 0.3 along x. The movement is what scrubs: a second drag to the
            // same point changes nothing (see ABrushHeldStillDoesNotScrub).
            DragTo(brush, Face + new Vector3(0.3f, 0, 0));
        }

        [Fact]
        public void TheBrushScrubsItsHalfOfTheFaceClean()
        {
            // Face 50 splits 25/25. The brush fills its half from 25 to 50, so the total becomes
            // 75 and the brush pays 5. No sparkle appears, because the cleaner's half is still at
            // 25.
            StartInBathroom(100, 50);
            Game.Run("click Bathroom/Washbasin");

            Brush();
            Assert.Equal(75, Provider.PurityFace.Value);
            Assert.Equal(50 + 5, Money);
            Assert.Contains("SFX0036_CleanBrush", StandInHost.PlayedSounds);
            Assert.Null(GameObject.Find("Wath/CleanEffect/cleanFx"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void AFaceCleanedByBothToolsSparklesUntilTheNextVisit()
        {
            StartInBathroom(100, 50);
            Game.Run("click Bathroom/Washbasin");
            // The vacuum fills the cleaner's half from 25 to 50 and the brush fills its own,
            // giving 100 and the sparkle. Leaving and coming back clears the sparkle.
            Vacuum();

            Brush();
            Assert.Equal(100, Provider.PurityFace.Value);
            Assert.NotNull(GameObject.Find("Wath/CleanEffect/cleanFx"));
            Game.Run("click UiController/SubstateBack(Clone)/Back");
            Game.Run("click Bathroom/Washbasin");
            Assert.Null(GameObject.Find("Wath/CleanEffect/cleanFx"));
            Assert.Empty(StandInHost.Errors);
        }

        [Fact]
        public void ABathToolGoesBackToItsPlaceAfterTheDrag()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");
            var soap = Object.FindObjectOfType<Soap>();
            var home = soap.transform.position;

            // Dropped away from the body, so no lather is expected.
            DragTo(soap.gameObject, new Vector3(2, 2, 1.5f));
            // Right after the drag the soap stays where it was dropped, with y compared to two
            // decimals, and dragging is not blocked.
            Assert.Equal(2, soap.transform.position.y, 2);
            Assert.False(Get<FingerFollowController>("FingerFollowController").IsDragBlocked);
            Game.Run("wait 0.5");
            // After half a second the soap is back at its exact starting position.
            Assert.Equal(home, soap.transform.position);
            Assert.Equal(0, Suds.Count);
        }

        [Fact]
        public void EachToolPaysItsCoinsOnceASession()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");
            Soap();
            Game.Run("click UiController/SubstateBack(Clone)/Back");
            // Purity is reset by hand so the second soap run has work to do. It cleans to 100
            // again, but the coins stay at 56.
            Provider.Purity.Value = 40;

            Game.Run("click Bathroom/Bathtub");
            Soap();
            Assert.Equal(100, Provider.Purity.Value);
            Assert.Equal(50 + 6, Money);
        }

        [Fact]
        public void ARewardSendsABurstOfCoinsFlyingFromItsPlace()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");
            Soap();

            Game.Run("wait 0.2");
            var coins = Object.FindObjectsOfType<Coin>();
            // After 0.2 s there are three coins, at sorted x positions -0.25, 0.25 and 0.25. By
            // one second later all of them are gone.
            Assert.Equal(3, coins.Length);
            Assert.Equal(new[] { -0.25f, 0.25f, 0.25f }, coins.Select(c => c.transform.position.x).OrderBy(x => x).ToArray());
            Assert.Contains("SFX0070_Coins", StandInHost.PlayedSounds);
            Game.Run("wait 1");
            Assert.Empty(Object.FindObjectsOfType<Coin>());
        }
    
        [Fact]
        public void TheSoapLathersAgainAfterTheLatherIsShakenOff()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");
            Soap();
            // Clicking the belly collider works like the touch in
            // TappingTheLatheredBearShakesTheLatherOff.
            Game.Run("click Bath/AgeSlot1/Kesha/Belly");
            Game.Run("wait 0.5");

            Soap();
            Assert.True(Suds.Count >= 3);
            Assert.True(Bear.Handler["Is_soaped"]);
        }

        [Fact]
        public void SoapHeldStillMakesNoMoreLather()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");
            var soap = Object.FindObjectOfType<Soap>().gameObject;
            DragTo(soap, new Vector3(0, -1, 1.5f));
            var count = Suds.Count;

            // A second drag to the same point adds no lather; a drag to a new point does.
            DragTo(soap, new Vector3(0, -1, 1.5f));
            Assert.Equal(count, Suds.Count);
            DragTo(soap, new Vector3(-1, 0, 1.5f));
            Assert.True(Suds.Count > count);
        }

        [Fact]
        public void TheShowerPaysNothingWithoutAFullLather()
        {
            StartInBathroom(40);
            Game.Run("click Bathroom/Bathtub");

            // Showering without lather pays nothing, shows no clean effect and never sets
            // Finish_shower.
            DragTo(Object.FindObjectOfType<Shower>().gameObject, new Vector3(-1, 1, 2));
            Game.Run("wait 0.5");
            Assert.Equal(50, Money);
            Assert.Null(GameObject.Find("Bath/CleanEffect/cleanFx"));
            Assert.False(Bear.Handler["Finish_shower"]);
        }

        [Fact]
        public void AQuickPassOfTheVacuumLeavesTheDirt()
        {
            StartInBathroom(100, 0);
            Game.Run("click Bathroom/Washbasin");

            // Only one drag, compared with the three in Vacuum.
            DragTo(Object.FindObjectOfType<Cleaner>().gameObject, Face);
            Game.Run("wait 0.5");
            Assert.Equal(4, Object.FindObjectsOfType<FaceObject>().Length);
            Assert.Equal(0, Provider.PurityFace.Value);
        }

        [Fact]
        public void ABrushHeldStillDoesNotScrub()
        {
            StartInBathroom(100, 50);
            Game.Run("click Bathroom/Washbasin");
            var brush = Object.FindObjectOfType<Brush>().gameObject;
            DragTo(brush, Face);
            var face = Provider.PurityFace.Value;

            DragTo(brush, Face);
            Assert.Equal(face, Provider.PurityFace.Value);
        }
    }
}
