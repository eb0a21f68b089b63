using System;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;

namespace RALNOZA.QsprShared.Dialogs
{
    /// <summary>
    /// To Show Exception Message Box and details about 
    /// the Exception like message, stack trace information
    /// </summary>
    public class ExceptionDialog 
    {
        #region	Constructors
        //constructor
        public ExceptionDialog(Exception ex)
        {
            qException=ex;			
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Blocks the calling thread until the user closes the box, because Join waits for the
        /// dialog thread to end.
        /// </summary>
        public void Show()
        {
            // In global quiet mode (unattended runs) no box is shown: the exception is logged with
            // the suppressed messages, as AppMessageDialog does, instead of waiting for a user.
            if (GlobalStatus.SuppressAllMessagesMode)
            {
                TraceMessage.WriteSuppressedMsg("Suppressed Exception Messages.", qException.ToString(),
                    TraceMessageType.Exception);
                return;
            }
            // The box is shown on a new thread of its own, so it works even when the caller is not
            // an STA UI thread, for example a worker thread.
            Thread th=new System.Threading.Thread(new System.Threading.ThreadStart(ShowDialog));
            // Windows Forms needs a single-threaded apartment, and the state must be set before
            // Start.
            th.SetApartmentState(System.Threading.ApartmentState.STA);
            th.Start();
            th.Join();
        }
        #endregion
        #region private Methods

        private void ShowDialog()
        {
            // Only the inner exception's stack trace is shown; the outer exception contributes its
            // message alone, and deeper inner exceptions are not shown at all.
            string strMessage=qException.Message+Environment.NewLine;
            if(qException.InnerException!=null)
            {
                if(qException.InnerException.Message !=null)
                    strMessage=strMessage + Environment.NewLine +"InnerException:" + 
                        Environment.NewLine +qException.InnerException.Message+Environment.NewLine;
                if(qException.InnerException.StackTrace !=null)
                    strMessage=strMessage + Environment.NewLine +"StackTrace:" + 
                        Environment.NewLine +qException.InnerException.StackTrace;
            }
            // A null owner means the box has no parent window, since it runs on a thread apart
            // from any existing form.
            System.Windows.Forms.MessageBox.Show(null,strMessage,"QSPR - Message Center",
                System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
        }
        #endregion
        #region private Variables
        /// <summary>
        /// Replaced by the constructor argument; if null is passed in, ShowDialog throws when it
        /// reads Message.
        /// </summary>
        private System.Exception qException=new System.Exception("No Exception");       
        #endregion				
    }
}
