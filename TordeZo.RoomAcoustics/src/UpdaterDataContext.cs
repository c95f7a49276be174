/*
 * View model behind the update window: it exposes the check state, the resulting WebFile and a
 * start-up flag, all with change notification, and runs the update check when the window asks for
 * it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TordeZo.RoomAcoustics.Core.Mvvm;

namespace TordeZo.RoomAcoustics
{

    public class UpdaterDataContext : BindableBase
    {
        #region Events, Fields, Properties, Constructor

        /// <summary>
        /// When true, the window skips the check on becoming visible and shows whatever is already
        /// loaded.
        /// </summary>
        public bool StaticLoadData { get; set; }

        private State _state;
        public State State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        private WebFile _webFile;
        public WebFile WebFile
        {
            get { return _webFile; }
            set { SetProperty(ref _webFile, value); }
        }

        private bool _checkAtStartUp;
        public bool CheckAtStartUp
        {
            get { return _checkAtStartUp; }
            set { SetProperty(ref _checkAtStartUp, value); }
        }

        public UpdaterDataContext()
        {
            StaticLoadData = false;
            State = State.Checking;
            WebFile = new WebFile(false);
        }

        #endregion


        #region Public Methods

        public async Task DoWork(CancellationTokenSource tokenSource)
        {
            WebFile = await WebContentFacade.CheckForUpdates();
            // Cancellation is checked only after the request finishes, so WebFile is already
            // replaced when it is raised; the throw makes the window's task end as canceled.
            tokenSource.Token.ThrowIfCancellationRequested();
        }

        #endregion

    }

}
