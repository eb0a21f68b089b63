using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace Tests.Part004Conditions
{
    /// <summary>The dialog tests run one at a time.</summary>
    [CollectionDefinition("Part004Conditions UI", DisableParallelization = true)]
    public class UiCollection { }

    /// <summary>
    /// Opens a modal dialog on a UI thread and drives it as a user would once it shows; a dialog
    /// the driver leaves open is closed after a few seconds so the test ends.
    /// </summary>
    static class Ui
    {
        public static void Drive<T>(Action open, Action<T> drive) where T : Form
        {
            Exception error = null;
            // Only a form that this dialog opens is driven, not one an earlier test left open.
            var before = Application.OpenForms.Cast<Form>().ToList();
            var thread = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                bool driven = false;
                int ticks = 0;
                timer.Tick += (s, e) =>
                {
                    var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => !before.Contains(f));
                    if (++ticks > 100)
                    {
                        timer.Stop();
                        if (form != null) form.Close();
                    }
                    else if (form != null && !driven)
                    {
                        driven = true;
                        try { drive(form); }
                        catch (Exception ex) { error = ex; form.Close(); }
                    }
                };
                timer.Start();
                try { open(); }
                catch (Exception ex) { error = error ?? ex; }
                timer.Stop();
                if (!driven && error == null) error = new Exception(typeof(T).Name + " did not open");
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(60000))
                throw new TimeoutException(typeof(T).Name + " did not close");
            if (error != null)
                throw new Exception("Dialog drive failed", error);
        }

        public static TControl Find<TControl>(Control parent, string name) where TControl : Control
        {
            return (TControl)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }
    }

    /// <summary>What a property grid hands a UI type editor: the edited object and the editor service.</summary>
    class EditorHost : ITypeDescriptorContext, IWindowsFormsEditorService
    {
        readonly object instance;
        readonly PropertyDescriptor property;
        public EditorHost(object instance, string propertyName)
        {
            this.instance = instance;
            property = TypeDescriptor.GetProperties(instance)[propertyName];
        }
        public IContainer Container => null;
        public object Instance => instance;
        public PropertyDescriptor PropertyDescriptor => property;
        public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        public void OnComponentChanged() { }
        public bool OnComponentChanging() => true;
        public void CloseDropDown() { }
        public void DropDownControl(Control control) { }
        public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();

        /// <summary>Runs the property's own editor as the grid does and returns the new value.</summary>
        public object Edit(object value)
        {
            var editor = (System.Drawing.Design.UITypeEditor)property.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
            return editor.EditValue(this, this, value);
        }
    }
}
