using System.Drawing;
using System.Windows.Forms;

namespace Zalbeza
{
    /// <summary>
    /// Base for the numbered wizard steps, shown inside MainWizard's WizardPanel under the step
    /// header. Exec, Next and Back do nothing unless a subclass overrides them.
    /// </summary>
    public class WizardState : UserControl
    {
        /// <summary>
        /// The base never sets this; subclasses assign it themselves.
        /// </summary>
        protected MainWizard wizard;

        public WizardState()
        {
            this.BackColor = SystemColors.Window;
            this.Margin = new Padding(0);
        }

        public virtual void ChangeState(MainWizard mw, object newState)
        {
            mw.ChangeState(newState);
        }

        public virtual void Exec(MainWizard mw)
        {
        }

        public virtual void Next(MainWizard mw)
        {
        }

        public virtual void Back(MainWizard mw)
        {
        }
    }
}
