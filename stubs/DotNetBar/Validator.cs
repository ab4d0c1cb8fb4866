// Stand-in for the DevComponents.DotNetBar control suite, written for this program (TalvoDex):
// validation. SuperValidator.Validate(control) checks the control's text with the validators set for it;
// a failure is shown through the ErrorProvider (icon with the message) and the Highlighter (tinted
// background), and ClearFailedValidations() takes every mark away again.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Validator
{
    public enum eHighlightColor { None, Red }
    public enum eValidationType { Manual }

    /// <summary>A check of one control's text.</summary>
    public abstract class ValidatorBase : Component
    {
        public string ErrorMessage { get; set; } = "";
        public eHighlightColor HighlightColor { get; set; }
        public abstract bool Validate(Control control);
    }

    /// <summary>The whole text must match ValidationExpression.</summary>
    public class RegularExpressionValidator : ValidatorBase
    {
        public string ValidationExpression { get; set; } = "";

        public override bool Validate(Control control)
        {
            try { return Regex.IsMatch(control.Text ?? "", "^(?:" + ValidationExpression + ")$"); }
            catch (ArgumentException) { return false; }
        }
    }

    /// <summary>The text must equal ControlToCompare's text.</summary>
    public class CompareValidator : ValidatorBase
    {
        public Control ControlToCompare { get; set; }

        public override bool Validate(Control control) => ControlToCompare != null && control.Text == ControlToCompare.Text;
    }

    /// <summary>Tints the background of controls that failed validation.</summary>
    public class Highlighter : Component
    {
        private readonly Dictionary<Control, Color> original = new Dictionary<Control, Color>();

        public Highlighter() { }
        public Highlighter(IContainer container) { container?.Add(this); }

        public Control ContainerControl { get; set; }
        public string LicenseKey { get; set; }

        internal void SetHighlight(Control control, eHighlightColor color)
        {
            if (color == eHighlightColor.None) { Clear(control); return; }
            if (!original.ContainsKey(control)) original[control] = control.BackColor;
            control.BackColor = Color.FromArgb(255, 220, 220);
        }

        internal void Clear(Control control)
        {
            if (!original.TryGetValue(control, out var color)) return;
            original.Remove(control);
            control.BackColor = color;
        }
    }

    public class SuperValidator : Component
    {
        private readonly Dictionary<Control, List<ValidatorBase>> validators = new Dictionary<Control, List<ValidatorBase>>();
        private readonly HashSet<Control> failed = new HashSet<Control>();

        public SuperValidator() { }
        public SuperValidator(IContainer container) { container?.Add(this); }

        /// <summary>While false, Validate passes every control and marks nothing.</summary>
        public bool Enabled { get; set; } = true;
        public bool CancelValidatingOnControl { get; set; }
        public Control ContainerControl { get; set; }
        public ErrorProvider ErrorProvider { get; set; }
        public Highlighter Highlighter { get; set; }
        public string LicenseKey { get; set; }
        /// <summary>Stop at a control's first failing validator.</summary>
        public bool SteppedValidation { get; set; }
        public eValidationType ValidationType { get; set; }

        /// <summary>Adds a validator (first level) for the control.</summary>
        public void SetValidator1(Control control, ValidatorBase validator)
        {
            if (!validators.TryGetValue(control, out var list)) validators[control] = list = new List<ValidatorBase>();
            list.Add(validator);
        }

        /// <summary>Checks the control with its validators and marks or clears it.</summary>
        public bool Validate(Control control)
        {
            if (!Enabled || control == null || !validators.TryGetValue(control, out var list)) return true;
            ValidatorBase failure = null;
            foreach (var validator in list)
            {
                if (validator.Validate(control)) continue;
                failure = failure ?? validator;
                if (SteppedValidation) break;
            }
            if (failure == null) { Unmark(control); return true; }
            failed.Add(control);
            ErrorProvider?.SetError(control, failure.ErrorMessage);
            Highlighter?.SetHighlight(control, failure.HighlightColor);
            return false;
        }

        public void ClearFailedValidations()
        {
            foreach (var control in new List<Control>(failed)) Unmark(control);
        }

        private void Unmark(Control control)
        {
            failed.Remove(control);
            ErrorProvider?.SetError(control, "");
            Highlighter?.Clear(control);
        }
    }
}
