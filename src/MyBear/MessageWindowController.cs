/*
 * Opens the error window over the current screen, without hiding earlier windows or changing state
 * to empty, and fills its title and message with localized text. Each SysteMessageType maps to one
 * key constant, looked up through Localize.
 */
using System;
using MyBear.Game;
using MyBear.LocalizationHelpers;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.Ui;
using UnityDI;
using UnityUi.Localization;
using Dependency = UnityDI.Dependency;

namespace MyBear
{
    public class MessageWindowController : Game.DependencyObject, ILocalized
    {
        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        /// <summary>
        /// Localization keys, not display text; Localize resolves them through Localization.Get.
        /// </summary>
        private const string BuyError = "PURCHASE_FAILED";
        private const string InternetProblem = "MESSAGE_NO_INTERNET";
        private const string RestoreSucced = "TX0251";
        private const string RestoreFailed = "TX0252";
        private const string Error = "ERROR";
        private const string PermissionRequest = "PERMISSION_RECORD_NOT_FOUND";

        public void ShowMessageWindow(SysteMessageType title, SysteMessageType erorType)
        {
            // The window is shown before any text is set, so it already exists when an unsupported
            // title throws below.
            var errorView = UiController.ShowWindow<ErrorView>(PrefabProviderProxy.PrefabProvider.ErrorWindow,
                new ShowParams { ChangeStateToEmpty = false, HidePreviousWindows = false });

            // Only None and Error are valid titles; any other value throws
            // ArgumentOutOfRangeException.
            switch (title)
            {
                case SysteMessageType.None:
                    errorView.Title.text = string.Empty;
                    break;

                case SysteMessageType.Error:
                    // The title reuses the same Error key as the message.
                    errorView.Title.text = Localize(Error);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("title", title, null);
            }

            // Any value without a case here leaves the message text untouched and throws nothing.
            switch (erorType)
            {
                case SysteMessageType.None:
                    errorView.Message.text = string.Empty;
                    break;
                case SysteMessageType.BuyError:
                    errorView.Message.text = Localize(BuyError);
                    break;
                case SysteMessageType.InternetProblem:
                    errorView.Message.text = Localize(InternetProblem);
                    break;
                case SysteMessageType.RestoreSucced:
                    errorView.Message.text = Localize(RestoreSucced);
                    break;
                case SysteMessageType.RestoreFailed:
                    errorView.Message.text = Localize(RestoreFailed);
                    break;
                case SysteMessageType.Error:
                    errorView.Message.text = Localize(Error);
                    break;
                case SysteMessageType.PermissionRequest:
                    errorView.Message.text = Localize(PermissionRequest);
                    break;
            }
        }

        /// <summary>
        /// Implements ILocalized by returning the Localization.Get lookup for key.
        /// </summary>
        public string Localize(string key)
        {
            return Localization.Get(key);
        }
    }
}
