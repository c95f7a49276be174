/*
 * Code-behind of the update window. Each time the window becomes visible, it sets the state to
 * Checking and runs the data context's check on a worker thread, then handles the outcome back on
 * the UI thread. The cancel button cancels the token source shared with that run, and OK opens the
 * download link, if there is one, before closing.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Diagnostics;

namespace TordeZo.RoomAcoustics
{

    public partial class UpdaterWindow : Window
    {
        #region Constructor, Fields ...

        private CancellationTokenSource _tokenSource;

        public UpdaterWindow()
        {
            _tokenSource = new CancellationTokenSource();
            InitializeComponent();
        }

        #endregion


        #region Private Methods

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                if (!(DataContext is UpdaterDataContext dataContext))
                {
                    return;
                }

                // Preloaded data is shown as is, without a new check.
                if (dataContext.StaticLoadData == true)
                {
                    return;
                }

                dataContext.State = State.Checking;

                // A fresh source for each showing, since a canceled source cannot be reset and
                // reused.
                _tokenSource = new CancellationTokenSource();
                Task.Run(async () => {
                    await dataContext.DoWork(_tokenSource);
                }, _tokenSource.Token)
                    .ContinueWith(
                        (resultTask) =>
                        {
                            if (resultTask.Exception != null)
                            {
                                // Shows only the message of the first inner exception from the
                                // task's AggregateException.
                                var anError = resultTask.Exception.InnerExceptions == null ? resultTask.Exception : resultTask.Exception.InnerExceptions.First();
                                TaskDialog.Show(this, Properties.Resources.Text_Error, Properties.Resources.Error_Updater_Checking, anError.Message,
                                    string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                            }
                            // A canceled run leaves the state at Checking; a faulted or completed
                            // run moves it to Checked.
                            if (!resultTask.IsCanceled)
                            {
                                dataContext.State = State.Checked;
                            }
                        },
                    CancellationToken.None,
                    TaskContinuationOptions.AttachedToParent,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void CancelBackgroundWork()
        {
            _tokenSource?.Cancel();
        }

        private void btnCancelCheck_Click(object sender, RoutedEventArgs e)
        {
            CancelBackgroundWork();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is UpdaterDataContext dataContext))
            {
                return;
            }

            // Url is set only when a newer version was found, so otherwise OK just closes the
            // window.
            if (dataContext.WebFile.Url != null)
            {
                Process.Start(dataContext.WebFile.Url);
            }
            Close();
        }

        #endregion

    }

}
