/*
 * Runs one pass of the application self-update and publishes its state through the status field
 * and OnStatusChange. Execute calls Exit, marks the handler Running, stores the form text and URL,
 * then runs the check on the caller's thread. clsUpdater's static flags decide whether to start an
 * update, wait, or record an initialisation error.
 */
using System.Threading;
using System.Windows.Forms;
using DeviceLibrary;

namespace WinBTP.Autoupdate
{
    internal class clsUpdaterHanlder
    {
        public event OnStatusChangeHandler OnStatusChange;

        public AppUpdaterStatus status = AppUpdaterStatus.Idle;
        private void ReportStatus(AppUpdaterStatus status)
        {
            this.status = status;
            if (OnStatusChange != null)
                OnStatusChange();
        }

        /// <summary>
        /// Holds the last failure kind; nothing here resets it to None, so it keeps its value
        /// across later runs.
        /// </summary>
        public AppUpdaterError _error = AppUpdaterError.None;

        private Thread _th;
        private string _frmText = string.Empty;
        private string _ApplicationUrl = string.Empty;

        public void Execute(string frmText, string ApplicationUrl)
        {
            Exit();
            ReportStatus(AppUpdaterStatus.Running);
            _frmText = frmText;
            _ApplicationUrl = ApplicationUrl;
            UpdateApplicationSoftware();
        }

        public void Exit()
        {
            try
            {
                if (_th != null && _th.IsAlive)
                    _th.Abort();
            }
            catch
            {
            }
        }

        private void UpdateApplicationSoftware()
        {
            ReportStatus(AppUpdaterStatus.Running);
            // The update check runs only when the file was not yet initialised and SetupFile
            // succeeds; otherwise RunOk and FileOk pick the branch.
            if (!clsUpdater.FileInit && clsUpdater.SetupFile())   // verifica se è stato aggiornato in precedenza
            {
                if (!clsUpdater.CheckUpdates(_ApplicationUrl, true, true, _frmText))
                {
                    _error = AppUpdaterError.ErrorSoftwareUpdate;
                    clsLogger.Log(LogArea.Software, LogType.Error, "Unable update software", "");
                    ReportStatus(AppUpdaterStatus.Error);
                }
            }
            else if (clsUpdater.RunOk) // se ho un nuovo aggiornamento in corso devo attendere che termini 
            {

            }
            else if (!clsUpdater.FileOk)
            {
                _error = AppUpdaterError.ErrorInitSoftware;
                clsLogger.Log(LogArea.Software, LogType.Error, "Unable to initialize update file", "");
                ReportStatus(AppUpdaterStatus.Error);
            }

            // Reported on every path, so an Error report is followed at once by Idle; subscribers
            // must read _error to learn that the run failed.
            ReportStatus(AppUpdaterStatus.Idle);
        }
    }
}
