/*
 * Gathers WPF and MahApps helper extensions for views and view models. The message helpers marshal
 * their work onto the application dispatcher with Invoke, so a caller on any thread blocks until
 * the dialog has been started. ShowUpdateProgress combines the dialog coordinator, a
 * BackgroundWorker running the update service, and a polling loop on a task continuation. A shared
 * default settings object supplies the localized OK button text whenever a caller passes no
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Colt.Base.Communication;
using Colt.Base.Prism;
using Colt.Base.Properties;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Shared.Public;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;

namespace Colt.Base.Extensions
{
    public static class GuiExtensions
    {
        static readonly MetroDialogSettings DefaultMetroDialogSettings = new MetroDialogSettings
        {
            AffirmativeButtonText = Translations.Ok,
        };

        public static ImageSource ToImageSource(this Icon icon)
        {
            // A null icon gives null instead of throwing on its handle.
            if (icon == null)
            {
                return null;
            }
            // Int32Rect.Empty as the source rectangle converts the whole icon bitmap.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

        public static bool AddValueChangedHandler(this DependencyProperty dependencyProperty, object component, EventHandler handler)
        {
            // FromProperty gives null when the property has no descriptor for the component's
            // type; the method then attaches nothing and returns false. The component must not be
            // null, since its type is read first.
            var descriptor = DependencyPropertyDescriptor.FromProperty(dependencyProperty, component.GetType());
            if (descriptor != null)
            {
                descriptor.AddValueChanged(component, handler);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the set in ascending order and remembers the largest entry below the value. At the
        /// first entry not below it, the method returns whichever of the two is nearer; ties go to
        /// the upper entry, and a lower entry that is zero or negative is never chosen. Example:
        /// with the set {1.0, 1.5, 2.0} and the value 1.6, the distances are 0.4 and 0.1, which
        /// gives 1.5; the value 1.75 ties at 0.25 and gives 2.0.
        /// </summary>
        public static decimal FindClosest(this SortedSet<decimal> set, decimal value)
        {
            var last = decimal.Zero;
            foreach (var v in set)
            {
                if (value > v)
                {
                    last = v;
                    continue;
                }
                var s = Math.Abs(v - value);
                var l = Math.Abs(last - value);
                return s > l && last > 0 ? last : v;
            }
            // Reached when every entry is below the value, which returns the largest entry, or
            // when the set is empty, which returns zero.
            return last;
        }

        /// <summary>
        /// Uses a MahApps dialog when the main window is a MetroWindow and a native MessageBox
        /// otherwise. The MahApps task is not awaited, so the method returns once that dialog is
        /// shown, while the native box blocks until it is dismissed.
        /// </summary>
        public static void ShowMessageAsync(this string title, string message, MetroDialogSettings settings = null)
        {
            Action action = () =>
            {
                var metroWindow = Application.Current.MainWindow as MetroWindow;
                if (metroWindow != null)
                {
                    settings = settings ?? DefaultMetroDialogSettings;
                    metroWindow.ShowMessageAsync(title, message, settings: settings);
                }
                else
                {
                    MessageBox.Show(message, title);
                }
            };
            Application.Current.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Always uses the native MessageBox; because of Invoke, the caller waits until the box is
        /// closed.
        /// </summary>
        public static void ShowNativeMessage(this string title, string message)
        {
            Action action = () =>
            {
                MessageBox.Show(message, title);
            };
            Application.Current.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Any result other than Success, Requote or Failure maps to gray.
        /// </summary>
        public static Brush ToBrush(this TradeResult result)
        {
            switch (result)
            {
                case TradeResult.Success:
                    return Brushes.Green;
                case TradeResult.Requote:
                    return Brushes.Orange;
                case TradeResult.Failure:
                    return Brushes.Red;
                default:
                    return Brushes.Gray;
            }
        }

        /// <summary>
        /// Unlike ShowMessageAsync, this goes through the dialog coordinator, which uses the
        /// context to decide where the dialog appears.
        /// </summary>
        public static void ShowDefaultMessageAsync(this IDialogCoordinator dialogCoordinator, object context, string title,
            string message, MetroDialogSettings settings = null)
        {
            settings = settings ?? DefaultMetroDialogSettings;
            Application.Current.Dispatcher.Invoke(() =>
            {
                dialogCoordinator.ShowMessageAsync(context, title, message, settings: settings);
            });
        }

        /// <summary>
        /// Marks the view model busy and opens a cancelable progress dialog. Once the dialog is
        /// open, a BackgroundWorker runs the update service's download-and-install work while the
        /// continuation polls every 10 ms. Cancelling stops the download and the worker and closes
        /// the dialog. A false worker result closes the dialog and shows a failure message.
        /// postAction is queued after the loop ends.
        /// </summary>
        public static void ShowUpdateProgress(this BusyBindableBase busyBindableBase, IDialogCoordinator dialogCoordinator,
            IUpdateService updateService, Action postAction)
        {
            var settings = new MetroDialogSettings
            {
                NegativeButtonText = Translations.Cancel,
            };
            busyBindableBase.IsBusy = true;
            dialogCoordinator.ShowProgressAsync(busyBindableBase, "Downloading...", Translations.PleaseWait,
                isCancelable: true, settings: settings).ContinueWith(task =>
                {
                    // The continuation is registered with OnlyOnRanToCompletion, so task.Result
                    // holds the opened controller; a faulted or canceled dialog task skips the
                    // whole update.
                    var controller = task.Result;
                    // Starts as true so that the loop keeps waiting. Only the worker's completion
                    // changes it, and a true result leaves the loop running until the dialog
                    // closes.
                    var updateResult = true;
                    var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                    worker.DoWork += updateService.DownloadAndInstallUpdateBackgroundWork;
                    worker.RunWorkerCompleted += (sender, e) =>
                    {
                        // Runs when the worker completes; the cast expects DoWork to have set a
                        // bool as the Result.
                        updateResult = (bool)e.Result;
                    };
                    worker.RunWorkerAsync();
                    // Polls from the continuation's pool thread; the dialog itself is touched only
                    // through the dispatcher.
                    while (controller.IsOpen)
                    {
                        if (controller.IsCanceled)
                        {
                            updateService.CancelDownloading();
                            worker.CancelAsync();
                            // CloseAsync is queued on the UI dispatcher, and the loop breaks
                            // without waiting for the dialog to close.
                            Application.Current.Dispatcher
                                .BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    controller.CloseAsync();
                                }));
                            busyBindableBase.IsBusy = false;
                            break;
                        }
                        if (!updateResult)
                        {
                            Application.Current.Dispatcher
                                .BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    controller.CloseAsync();
                                    // The advice depends on the current Windows role:
                                    // administrators are told to contact the vendor, and other
                                    // users to restart as administrator.
                                    var windowsPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                                    var text = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator)
                                        ? Translations.ContactVendor
                                        : Translations.RestartAsAdministrator;
                                    dialogCoordinator.ShowMessageAsync(busyBindableBase, Translations.UpdateFailure,
                                        $" {Translations.UpdateProblem}\r\n {text}");
                                }));
                            busyBindableBase.IsBusy = false;
                            break;
                        }
                        Thread.Sleep(10);
                    }

                    // handle post-update action
                    if (postAction != null)
                    {
                        // Queued rather than invoked, so the post action runs on the UI thread
                        // after the polling loop has ended.
                        Application.Current.Dispatcher
                            .BeginInvoke(DispatcherPriority.Normal, postAction);
                    }
                }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }
    }
}
