/*
 * Plays the visual sequence for an upgrade. It closes any open upgrade windows, restarts the
 * fader, disables the current window and triggers the effect on the old item. After two seconds it
 * shows the end effect on the new item and restores the window. GradeInProcess stays true from the
 * start until that delayed step runs. Only UpgradeItem arguments start the sequence.
 */
using System;
using MyBear.Spawner;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using DRARITEC.Audio;
using MyBear.ItemViewers;
using MyBear.UI.View;

namespace MyBear.Upgrades
{
    public class NewGradeEffectHandler : SceneObject, ISoundPlayer
    {
        private const string TriggerUpgrade = "Upgrade";

        [Dependency]
        public ItemViewer ItemViewer { get; set; }
        [Dependency]
        public ObjectSpawner ObjectSpawner { get; set; }
        [Dependency]
        public UiController UiController { get; set; }

        [SerializeField]
        private UpgradeFader _faderView;

        public bool GradeInProcess { get; private set; }

        public void ShowEffect(EnvironmentItem item, bool hideLocWindow, Func<GameObject> showPrev, Func<GameObject> showNext)
        {
            if (!(item is UpgradeItem)) return;
            GradeInProcess = true;

            this.PlaySound(Sound.SFX0100_UpgradeAction);
            HaveGradeYetView haveGradeYet = FindObjectOfType<HaveGradeYetView>();
            if (haveGradeYet)
            {
                StandartWindow window = haveGradeYet.GetComponent<StandartWindow>();
                window.Hide();
            }                             
            BuyUpgradePanelView buyUpgradePanelView = FindObjectOfType<BuyUpgradePanelView>();
            if (buyUpgradePanelView)
            {
                StandartWindow window = buyUpgradePanelView.GetComponent<StandartWindow>();
                window.Hide();
            }
            // Turning the fader off before on makes Unity run its disable and enable again, so the
            // fader restarts even when it is already active.
            _faderView.Fader.SetActive(false);
            _faderView.Fader.SetActive(true);
            UiController.DisableCurrentWindow();

            //  show effect for prev
            UpgradeEffect upgradeEffect = FindEffect(showPrev);
            if (upgradeEffect)
            {
                upgradeEffect.StartEffect.SetActive(true);
                upgradeEffect.Animator.SetTrigger(TriggerUpgrade);
            }

            // Observable.Timer emits once and then completes, so this step runs once after two
            // seconds. showNext is called only at that point, so it sees the objects present then.
            Observable.Timer(TimeSpan.FromSeconds(2f)).DoOnCompleted(() =>
            {
                //  show effect for next
                UpgradeEffect nextEffect = FindEffect(showNext);

                if (nextEffect)
                {
                    nextEffect.EndEffect.SetActive(true);
                }

                UiController.EnableCurrentWindow();
                if (hideLocWindow)
                {
                    // hideLocWindow closes the window only after it has been re-enabled.
                    UiController.HideCurrentWindow();
                }

                GradeInProcess = false;
            }).Subscribe();
        }

        /// <summary>
        /// Calls func on demand; the returned object must not be null. Returns the first
        /// UpgradeEffect on that object or its children, or null if there is none.
        /// </summary>
        private UpgradeEffect FindEffect(Func<GameObject> func)
        {
            return func().GetComponentInChildren<UpgradeEffect>();
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
