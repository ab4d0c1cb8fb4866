// Stand-in for the DevComponents.DotNetBar control suite, written for this program (TalvoDex):
// the style enums and style objects (they only hold their values), StyleManager, SuperTooltip and BalloonTip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle { Office2007, Office2010, StyleManagerControlled }
    public enum eStyle { Office2010Blue, Office2010Silver, Office2010Black, Windows7Blue }
    public enum eButtonColor { BlueWithBackground, OrangeWithBackground }
    public enum eColorSchemePart { None, PanelBackground, PanelBackground2, PanelBorder, PanelText }
    public enum eCornerType { Square, Rounded }
    public enum eStyleBorderType { None, Solid }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eWatermarkBehavior { HideOnFocus, HideNonEmpty }
    public enum eOrientation { Horizontal, Vertical }

    /// <summary>The look of a panel, label, border, header ...: values are held, only BackColor is drawn where it matters.</summary>
    public class ElementStyle
    {
        public string Class { get; set; } = "";
        public eCornerType CornerType { get; set; }
        public int CornerDiameter { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public int BackColorGradientAngle { get; set; }
        public Color BorderColor { get; set; } = Color.Empty;
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public Color BorderBottomColor { get; set; } = Color.Empty;
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public int BorderTopWidth { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; }
        public eColorSchemePart TextColorSchemePart { get; set; }
    }

    /// <summary>Holds the application's colour style and tint; the ribbon takes its colour from them.</summary>
    public class StyleManager : Component
    {
        private static eStyle style = eStyle.Office2010Blue;
        private static Color tint = Color.Empty;

        public StyleManager() { }
        public StyleManager(IContainer container) { container?.Add(this); }
        public static eStyle Style { get => style; set { style = value; Changed?.Invoke(); } }
        public static Color ColorTint { get => tint; set { tint = value; Changed?.Invoke(); } }

        internal static event Action Changed;

        /// <summary>The ribbon's colour: a shade of the style, mixed half and half with the tint when there is one.</summary>
        internal static Color RibbonColor
        {
            get
            {
                Color c = style == eStyle.Office2010Black ? Color.FromArgb(110, 110, 110)
                    : style == eStyle.Office2010Silver ? Color.FromArgb(226, 229, 234) : Color.FromArgb(214, 226, 243);
                return tint.IsEmpty ? c : Color.FromArgb((c.R + tint.R) / 2, (c.G + tint.G) / 2, (c.B + tint.B) / 2);
            }
        }
    }

    public class SuperTooltipInfo
    {
        public SuperTooltipInfo() { }
        public SuperTooltipInfo(string headerText, string footerText, string bodyText)
        { HeaderText = headerText; FooterText = footerText; BodyText = bodyText; }
        public string HeaderText { get; set; }
        public string BodyText { get; set; }
        public string FooterText { get; set; }

        internal string ToText()
        {
            var parts = new List<string>();
            foreach (var s in new[] { HeaderText, BodyText, FooterText })
                if (!string.IsNullOrEmpty(s)) parts.Add(s);
            return string.Join(Environment.NewLine, parts);
        }
    }

    /// <summary>Rich tooltips for items and controls, shown as ordinary tooltips.</summary>
    public class SuperTooltip : Component
    {
        private readonly Dictionary<IComponent, SuperTooltipInfo> infos = new Dictionary<IComponent, SuperTooltipInfo>();
        private ToolTip tip;

        public SuperTooltip() { }
        public SuperTooltip(IContainer container) { container?.Add(this); }

        /// <summary>The tooltip set for the component, or a new empty one (not yet set) when it has none.</summary>
        public SuperTooltipInfo GetSuperTooltip(IComponent component)
        {
            return component != null && infos.TryGetValue(component, out var info) ? info : new SuperTooltipInfo();
        }

        public void SetSuperTooltip(IComponent component, SuperTooltipInfo info)
        {
            if (component == null) return;
            if (info == null) infos.Remove(component); else infos[component] = info;
            string text = info?.ToText() ?? "";
            if (component is BaseItem item) item.Tooltip = text;
            else if (component is Control control)
            {
                if (tip == null) tip = new ToolTip();
                tip.SetToolTip(control, text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) tip?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>Hides a tooltip that is showing on any of the controls.</summary>
        public void HideTooltip()
        {
            if (tip == null) return;
            foreach (IComponent component in infos.Keys)
                if (component is Control control) tip.Hide(control);
        }
    }

    /// <summary>A balloon with caption and text shown when the mouse rests on (or, if set, focus enters) a control.</summary>
    public class BalloonTip : Component
    {
        private readonly Dictionary<Control, ToolTip> tips = new Dictionary<Control, ToolTip>();
        private readonly Dictionary<Control, string> texts = new Dictionary<Control, string>();

        public BalloonTip() { }
        public BalloonTip(IContainer container) { container?.Add(this); }

        /// <summary>Seconds the balloon stays up.</summary>
        public int AutoCloseTimeOut { get; set; } = 5;
        /// <summary>Milliseconds before the balloon shows.</summary>
        public int InitialDelay { get; set; } = 500;
        public bool ShowBalloonOnFocus { get; set; }

        public void SetBalloonCaption(Control control, string caption) { TipFor(control).ToolTipTitle = caption ?? ""; Apply(control); }

        public void SetBalloonText(Control control, string text) { texts[control] = text ?? ""; Apply(control); }

        private ToolTip TipFor(Control control)
        {
            if (!tips.TryGetValue(control, out var tip))
            {
                tip = new ToolTip { IsBalloon = true };
                tips[control] = tip;
                control.Enter += (s, e) => { if (ShowBalloonOnFocus) tip.Show(Text(control), control, 0, control.Height / 2, AutoCloseTimeOut * 1000); };
                control.Leave += (s, e) => tip.Hide(control);
            }
            return tip;
        }

        private string Text(Control control) => texts.TryGetValue(control, out var t) ? t : "";

        private void Apply(Control control)
        {
            var tip = TipFor(control);
            tip.InitialDelay = InitialDelay;
            tip.AutoPopDelay = Math.Max(1, AutoCloseTimeOut) * 1000;
            tip.SetToolTip(control, Text(control));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) foreach (var t in tips.Values) t.Dispose();
            base.Dispose(disposing);
        }
    }
}
