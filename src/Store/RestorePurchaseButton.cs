/*
 * Button that starts an in-app purchase restore. A click shows the system fader and calls
 * InappController.Restore when restoring is possible. The restore success and failure events hide
 * the fader and show the matching message.
 */
using MyBear;
using MyBear.Ui;
using UnityDI.SceneObjectBinding;
using UnityDI;
using UnityEngine.UI;
using MyBear.Stat;

namespace Store
{
    public class RestorePurchaseButton : SceneObject
    {
        [Dependency]
        public UiController UiController { get; set; }
        [Dependency]
        public MyBear.Inap.InappController InappController { get; set; }
        [Dependency]
        public MyBear.MessageWindowController MessageWindowController { get; set; }

        void Start()
        {
            // The button hides itself at start; the handlers below stay subscribed while it is
            // hidden.
            gameObject.SetActive(false);
            InappController.RestoreSuceeded += InappControllerOnRestoreSuceeded;
            InappController.RestoreFailed += InappControllerOnRestoreFailed;
            GetComponent<Button>().onClick.AddListener(Restore);
        }

        void InappControllerOnRestoreFailed()
        {
            UiController.HideSystemFader();
            MessageWindowController.ShowMessageWindow(SysteMessageType.Error, SysteMessageType.RestoreFailed);
        }

        void InappControllerOnRestoreSuceeded()
        {
            UiController.HideSystemFader();
            MessageWindowController.ShowMessageWindow(SysteMessageType.None, SysteMessageType.RestoreSucced);
        }
        
        public void Restore()
        {
            // When restoring isn't possible, a click does nothing and shows no fader.
            if (InappController.CanRestore())
            {
                UiController.ShowSystemFader();
                InappController.Restore();
            }
        }
    }
}
