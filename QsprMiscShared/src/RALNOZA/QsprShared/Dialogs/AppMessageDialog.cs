using System;
using System.Security.Permissions;
using System.Windows.Forms;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;

namespace RALNOZA.QsprShared.Dialogs
{
    /// <summary>
    /// Show error message box which can be customized for no show event or default suppression event
    /// </summary>
    public class AppMessageDialog
    {
        #region Property - Members
        /// <summary>
        /// Shared by every caller in the process; setting it silences Warning and None messages
        /// everywhere until it is cleared again.
        /// </summary>
        private static bool suppressWarnings = false;
        /// <summary>
        /// Gets or sets Suppression controls
        /// </summary>
        public static bool SuppressWarnings
        {
            get { return AppMessageDialog.suppressWarnings; }
            set { AppMessageDialog.suppressWarnings = value; }
        }
        #endregion
        #region Overloaded Show methods

        /// <summary>
        /// This overload passes an empty caption and an OK button only, so the returned value is OK
        /// when shown or defaultResult when suppressed.
        /// </summary>
        public static DialogResult Show(string text, DialogResult defaultResult,
                                        MessageDialogType msgdialogType)
        {

            // A null owner and option value 0 let MessageBox pick its own parent window and apply
            // no extra options.
            return AppMessageDialog.ShowCore(null, text, string.Empty, MessageBoxButtons.OK,
                MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, defaultResult, msgdialogType);
        }

        /// <summary>
        /// Show method which ignores the existence of the control parent for this messagebox
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(string text, string caption,
                                        DialogResult defaultResult,
                                        MessageDialogType msgdialogType)
        {
            return AppMessageDialog.ShowCore(null, text, caption, MessageBoxButtons.OK,
                MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, defaultResult, msgdialogType);
        }

        /// <summary>
        ///  Show method which ignores the existence of the control parent for this messagebox 
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(string text, string caption,
                                        MessageBoxButtons buttons, DialogResult defaultResult, MessageDialogType msgdialogType)
        {
            // Suppression ignores the buttons: a Yes/No box can return whatever defaultResult
            // holds, even a value those buttons could never produce.
            return AppMessageDialog.ShowCore(null, text, caption, buttons,
                MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, defaultResult, msgdialogType);
        }
        
        /// <summary>
        ///  Show method which ignores the existence of the control parent for this messagebox
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>

        public static DialogResult Show(string text, string caption, 
                                        MessageBoxButtons buttons, MessageBoxIcon icon,
                                        DialogResult defaultResult, MessageDialogType msgdialogType)
        {
            return AppMessageDialog.ShowCore(null, text, caption, buttons,
                icon, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, defaultResult, msgdialogType);
        }

        /// <summary>
        /// Show method which allows specification of the parent control for this MessageBox
        /// </summary>
        /// <param name="owner">Parent Window</param>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(IWin32Window owner, string text, 
                                        string caption, MessageBoxButtons buttons, 
                                        MessageBoxIcon icon, 
                                        DialogResult defaultResult, MessageDialogType msgdialogType)
        {
            // The owner is used only when the box is actually shown; a suppressed message never
            // touches it.
            return AppMessageDialog.ShowCore(owner, text, caption, buttons, icon,
                MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, defaultResult, msgdialogType);
        }

        /// <summary>
        /// Show method which allows specification of the parent control for this MessageBox
        /// </summary>
        /// <param name="owner">Parent Window</param>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <param name="defaultButton">Message Box Default Button</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, DialogResult defaultResult, MessageDialogType msgdialogType)
        {
            return AppMessageDialog.ShowCore(owner, text, caption, buttons, icon, defaultButton,
                (MessageBoxOptions)0, defaultResult, msgdialogType);
        }

        /// <summary>
        ///  Show method which ignores the existence of the control parent for this messagebox
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <param name="defaultButton">Message Box Default Button</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(string text, string caption,
                                        MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,
                                        DialogResult defaultResult, MessageDialogType msgdialogType)
        {
            return AppMessageDialog.ShowCore(null, text, caption, buttons,
                icon, defaultButton,
                (MessageBoxOptions)0, defaultResult, msgdialogType);
        }

        /// <summary>
        ///  Show method which ignores the existence of the control parent for this messagebox
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <param name="defaultButton">Message Box Default Button</param>
        /// <param name="msgOptions">Message Box Options</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,
        MessageBoxOptions msgOptions, DialogResult defaultResult, MessageDialogType msgdialogType)
        {
            // Every overload funnels into ShowCore, so suppression and trace logging apply to all
            // of them in the same way.
            return AppMessageDialog.ShowCore(null, text, caption, buttons,
                icon, defaultButton,
                msgOptions, defaultResult, msgdialogType);
        }

        /// <summary>
        /// Show method with the text only: an OK box without caption. A suppressed message
        /// returns OK.
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(string text)
        {
            return AppMessageDialog.ShowCore(null, text, string.Empty, MessageBoxButtons.OK,
                MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, DialogResult.OK, MessageDialogType.None);
        }

        /// <summary>
        /// Show method without a default result or message type: a suppressed message returns
        /// what the first (default) button gives, and is logged by the kind its icon shows.
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(string text, string caption,
                                        MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return AppMessageDialog.ShowCore(null, text, caption, buttons,
                icon, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, DefaultButtonResult(buttons), DialogTypeOfIcon(icon));
        }

        /// <summary>
        /// As Show(text, caption, buttons, icon), with a parent window for the box.
        /// </summary>
        /// <param name="owner">Parent Window</param>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
                                        MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return AppMessageDialog.ShowCore(owner, text, caption, buttons,
                icon, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, DefaultButtonResult(buttons), DialogTypeOfIcon(icon));
        }

        /// <summary>
        /// Show method with a default result but no message type: the box has no icon and is
        /// handled as a None message.
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(string text, string caption,
                                        MessageBoxButtons buttons, DialogResult defaultResult)
        {
            return AppMessageDialog.ShowCore(null, text, caption, buttons,
                MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, defaultResult, MessageDialogType.None);
        }

        /// <summary>
        /// Show method with a default result but no message type: a suppressed message is logged
        /// by the kind its icon shows.
        /// </summary>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <param name="defaultResult">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        public static DialogResult Show(string text, string caption,
                                        MessageBoxButtons buttons, MessageBoxIcon icon,
                                        DialogResult defaultResult)
        {
            return AppMessageDialog.ShowCore(null, text, caption, buttons,
                icon, MessageBoxDefaultButton.Button1,
                (MessageBoxOptions)0, defaultResult, DialogTypeOfIcon(icon));
        }
        #endregion

        #region Defaults for the overloads without them
        // The result of the first button, which is the box's default button.
        private static DialogResult DefaultButtonResult(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    return DialogResult.Abort;
                case MessageBoxButtons.YesNo:
                case MessageBoxButtons.YesNoCancel:
                    return DialogResult.Yes;
                case MessageBoxButtons.RetryCancel:
                    return DialogResult.Retry;
                default:
                    return DialogResult.OK;
            }
        }

        // The message kind the icon stands for.
        private static MessageDialogType DialogTypeOfIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return MessageDialogType.Error;
                case MessageBoxIcon.Warning:
                    return MessageDialogType.Warning;
                case MessageBoxIcon.Information:
                    return MessageDialogType.Information;
                case MessageBoxIcon.Question:
                    return MessageDialogType.Question;
                default:
                    return MessageDialogType.None;
            }
        }
        #endregion

        #region Main Operations
        /// <summary>
        /// Main operation to show message box. If the flag SuppressAllMessagesMode is true, then 
        /// no messages are displayed and a default behavior is returned.
        /// </summary>
        /// <param name="owner">Parent Window</param>
        /// <param name="text">Message Box Text</param>
        /// <param name="caption">Message Box Caption</param>
        /// <param name="buttons">Message Box Buttons</param>
        /// <param name="icon">Message Box Icon</param>
        /// <param name="defaultButton">Message Box Default Button</param>
        /// <param name="msgOptions">Message Box Options</param>
        /// <param name="result">Dialog Result - Default</param>
        /// <returns>Dialog Result - User's Response</returns>
        private static DialogResult ShowCore(IWin32Window owner, string text, string caption,
                                            MessageBoxButtons buttons,
                                            MessageBoxIcon icon,
                                            MessageBoxDefaultButton defaultButton,
                                            MessageBoxOptions msgOptions,
                                            DialogResult result, 
                                            MessageDialogType msgdialogType)
        {
            // Global quiet mode hides every message type; SuppressWarnings on its own hides only
            // Warning and None. Critical warnings, UI warnings and errors still appear unless
            // global mode is on.
            if (GlobalStatus.SuppressAllMessagesMode || 
                (AppMessageDialog.SuppressWarnings && (msgdialogType == MessageDialogType.Warning || 
                msgdialogType==MessageDialogType.None)))
            {
                // Write to a trace message file so that we can retrieve the suppressed messages and 
                // determine if the system is behaving erratically
                WriteToTraceMsg(text, result, msgdialogType);
            }
            else
            {
                // When the box is shown, the user's choice replaces the default, so defaultResult
                // only matters on the suppressed path.
                result = MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, msgOptions);
            }
            // On the suppressed path this is the caller's defaultResult unchanged.
            return result;
        }

        // A method to write the suppressed messages to the Trace 
        private static void WriteToTraceMsg(string text, DialogResult result,
                                            MessageDialogType msgdialogType)
        {
            // Every branch logs the text plus "; Action taken:" and the returned result; only the
            // heading and the trace level differ. For example, a suppressed Warning with
            // defaultResult Yes is logged as "... ; Action taken:Yes" at Warning level.
            switch (msgdialogType)
            {
                case MessageDialogType.Critical:
                    TraceMessage.WriteSuppressedMsg("Suppressed Critical Error Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Error);
                    break;
                case MessageDialogType.Exception:
                    TraceMessage.WriteSuppressedMsg("Suppressed Exception Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Exception);
                    break;
                case MessageDialogType.Warning:
                    TraceMessage.WriteSuppressedMsg("Suppressed Warning Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Warning);
                    break;

                case MessageDialogType.Error:
                    TraceMessage.WriteSuppressedMsg("Suppressed Error Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Error);
                    break;
                // Information messages are logged at Warning level, not at a separate information
                // level.
                case MessageDialogType.Information:
                    TraceMessage.WriteSuppressedMsg("Suppressed Information Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Warning);
                    break;
                case MessageDialogType.CriticalException:
                    TraceMessage.WriteSuppressedMsg("Suppressed Critical Exception Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Exception);
                    break;
                case MessageDialogType.CriticalWarning:
                    TraceMessage.WriteSuppressedMsg("Suppressed Critical Warning Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Warning);
                    break;
                case MessageDialogType.UIWarning:
                    TraceMessage.WriteSuppressedMsg("Suppressed UI Warning Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Warning);
                    break;
                // None and any type with no case of its own land here and are logged as Error.
                default:
                    TraceMessage.WriteSuppressedMsg("Suppressed Error Messages.",
                                text + "; Action taken:" + result.ToString(), TraceMessageType.Error);
                    break;
            }
        }
        #endregion
    }
}
