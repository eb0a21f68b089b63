using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace EvdaTra
{
    /// <summary>
    /// Station window: a column per DUT with its Execute and power buttons, its state and test
    /// time, the status of each step, and a text pane per TargetWindow. The MITAVIKIntegration of
    /// each DUT writes here from its worker thread and from the native test manager's callback, so
    /// every member called by it is passed to the window's thread.
    /// </summary>
    public class MainForm : Form
    {
        public enum TargetWindow
        {
            DEBUG,
            LOG,
            ERROR,
            TPL,
            RFCAL_HTML,
            RFVERIFY_HTML,
            KERNEL
        }

        /// <summary>
        /// Where a step ran: the RF calibration or RF verification (QSEQ, multimode) application of
        /// the test manager, or the scheduler (QSPR).
        /// </summary>
        public enum TestInterface
        {
            RFCAL,
            QSPR,
            QSEQ,
            MM
        }

        public enum RunState
        {
            Stop,
            Run
        }

        private readonly MITAVIKIntegration[] duts;
        private readonly Button[] executeButtons;
        private readonly Label[] stateLabels;
        private readonly Label[] timeLabels;
        private readonly ListView[] statusLists;
        private readonly TextBox[,] panes;
        private readonly Button runAllButton;
        /// <summary>
        /// Set by Run all: each DUT's run, when done, starts the next (RunNext).
        /// </summary>
        private bool runAll;
        /// <summary>
        /// Set when the window has closed: what the DUTs still write is dropped.
        /// </summary>
        private bool closed;

        /// <summary>
        /// DUT n (from 1) is duts[n - 1].
        /// </summary>
        public MainForm(MITAVIKIntegration[] duts)
        {
            this.duts = duts;
            int count = duts.Length;
            executeButtons = new Button[count];
            stateLabels = new Label[count];
            timeLabels = new Label[count];
            statusLists = new ListView[count];
            panes = new TextBox[count, Enum.GetValues(typeof(TargetWindow)).Length];

            Text = "EvdaTra";
            Size = new Size(Math.Max(600, 520 * count), 720);

            TableLayoutPanel columns = new TableLayoutPanel();
            columns.Dock = DockStyle.Fill;
            columns.ColumnCount = Math.Max(count, 1);
            columns.RowCount = 1;
            columns.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            for (int i = 0; i < count; i++)
            {
                columns.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / count));
                columns.Controls.Add(CreateDutColumn(i + 1), i, 0);
            }

            runAllButton = new Button();
            runAllButton.Text = "Run all";
            runAllButton.Dock = DockStyle.Top;
            runAllButton.Click += delegate
            {
                runAll = true;
                runAllButton.Enabled = false;
                Execute(1);
            };

            Controls.Add(columns);
            Controls.Add(runAllButton);
        }

        private Control CreateDutColumn(int dut)
        {
            int i = dut - 1;
            GroupBox box = new GroupBox();
            box.Text = "DUT " + dut;
            box.Dock = DockStyle.Fill;

            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Top;
            bar.AutoSize = true;
            executeButtons[i] = new Button();
            executeButtons[i].Name = "execute" + dut;
            executeButtons[i].Text = "Execute";
            executeButtons[i].Click += delegate { Execute(dut); };
            Button powerOn = new Button();
            powerOn.Text = "Power on";
            powerOn.Click += delegate { duts[i].PowerOff(false); };
            Button powerOff = new Button();
            powerOff.Text = "Power off";
            powerOff.Click += delegate { duts[i].PowerOff(true); };
            stateLabels[i] = new Label();
            stateLabels[i].Name = "state" + dut;
            stateLabels[i].AutoSize = true;
            stateLabels[i].Padding = new Padding(0, 6, 0, 0);
            stateLabels[i].Text = "Stopped";
            timeLabels[i] = new Label();
            timeLabels[i].Name = "time" + dut;
            timeLabels[i].AutoSize = true;
            timeLabels[i].Padding = new Padding(0, 6, 0, 0);
            bar.Controls.AddRange(new Control[] { executeButtons[i], powerOn, powerOff, stateLabels[i], timeLabels[i] });

            ListView list = new ListView();
            list.Name = "status" + dut;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.Dock = DockStyle.Top;
            list.Height = 200;
            list.Columns.Add("Interface", 70);
            list.Columns.Add("Test", 220);
            list.Columns.Add("Time (ms)", 70);
            list.Columns.Add("Result", 70);
            statusLists[i] = list;

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            foreach (TargetWindow window in Enum.GetValues(typeof(TargetWindow)))
            {
                TextBox pane = new TextBox();
                pane.Name = window + "_" + dut;
                pane.Multiline = true;
                pane.ReadOnly = true;
                pane.ScrollBars = ScrollBars.Both;
                pane.WordWrap = false;
                pane.Dock = DockStyle.Fill;
                TabPage page = new TabPage(window.ToString());
                page.Controls.Add(pane);
                tabs.TabPages.Add(page);
                panes[i, (int)window] = pane;
            }
            // The KERNEL pane tells which way each step runs: show it first.
            tabs.SelectedIndex = (int)TargetWindow.KERNEL;

            box.Controls.Add(tabs);
            box.Controls.Add(list);
            box.Controls.Add(bar);
            return box;
        }

        /// <summary>
        /// Runs the DUT's tree (MITAVIKIntegration.DoWork) on a worker thread. A run that ends in
        /// an error leaves the DUT running: it is stopped once DoWork returns.
        /// </summary>
        private void Execute(int dut)
        {
            EnableExecute(dut, RunState.Stop);
            runAllButton.Enabled = false;
            UpdateState(dut, RunState.Run);
            Thread worker = new Thread(delegate ()
            {
                duts[dut - 1].DoWork();
                OnWindowThread(delegate
                {
                    if (!executeButtons[dut - 1].Enabled)
                    {
                        UpdateState(dut, RunState.Stop);
                        EnableExecute(dut, RunState.Run);
                        RunNext(dut);
                    }
                });
            });
            worker.Name = "DUT " + dut;
            worker.Start();
        }

        /// <summary>
        /// A DUT that runs stops after its current step (MITAVIKIntegration.m_Abort); the program
        /// ends once its worker has.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            lock (panes)
                closed = true;
            foreach (MITAVIKIntegration dut in duts)
                dut.m_Abort = true;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Runs the action on the window's thread, in the order of the calls; after the window has
        /// closed, nothing.
        /// </summary>
        private void OnWindowThread(MethodInvoker action)
        {
            lock (panes)
            {
                if (closed)
                    return;
                if (InvokeRequired)
                    BeginInvoke(action);
                else
                    action();
            }
        }

        public void WriteLine(int dut, TargetWindow window, string text)
        {
            OnWindowThread(delegate { panes[dut - 1, (int)window].AppendText(text + Environment.NewLine); });
        }

        /// <summary>
        /// Adds a step to the DUT's status list: a status of 1 (ExecutionStatus.Passed) is a pass,
        /// anything else a failure.
        /// </summary>
        public void WriteTestStatusMessage(TestInterface testInterface, int dut, string testName, string elapsedMilliseconds, int status)
        {
            OnWindowThread(delegate
            {
                bool passed = status == (int)MITAVIKIntegration.ExecutionStatus.Passed;
                ListViewItem item = new ListViewItem(new string[] { testInterface.ToString(), testName, elapsedMilliseconds, passed ? "PASSED" : "FAILED" });
                item.ForeColor = passed ? Color.DarkGreen : Color.Red;
                statusLists[dut - 1].Items.Add(item);
            });
        }

        public void ClearTestStatusMessage(int dut)
        {
            OnWindowThread(delegate { statusLists[dut - 1].Items.Clear(); });
        }

        /// <summary>
        /// Shows the DUT's total test time in seconds; an empty string clears it.
        /// </summary>
        public void SetTestTime(int dut, string seconds)
        {
            OnWindowThread(delegate { timeLabels[dut - 1].Text = seconds.Length == 0 ? "" : "Test time: " + seconds + " s"; });
        }

        public void UpdateState(int dut, RunState state)
        {
            OnWindowThread(delegate { stateLabels[dut - 1].Text = state == RunState.Run ? "Running" : "Stopped"; });
        }

        /// <summary>
        /// Run: the DUT's Execute button can be pressed again; Stop: it cannot.
        /// </summary>
        public void EnableExecute(int dut, RunState state)
        {
            OnWindowThread(delegate { executeButtons[dut - 1].Enabled = state == RunState.Run; });
        }

        /// <summary>
        /// Called when the DUT's run is done: during Run all, starts the next DUT's run; else Run all
        /// can be pressed again once no DUT runs.
        /// </summary>
        public void RunNext(int dut)
        {
            OnWindowThread(delegate
            {
                if (runAll && dut < duts.Length)
                {
                    Execute(dut + 1);
                }
                else
                {
                    runAll = false;
                    runAllButton.Enabled = executeButtons.All(button => button.Enabled);
                }
            });
        }
    }
}
