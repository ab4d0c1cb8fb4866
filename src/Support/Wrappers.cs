using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Controls;
using TalvoDex.Miscellaneous;
using TalvoDex.Spelling;
using TalvoDex.Spinning;
using TalvoDex.Thesaurus;

// The one-call wrappers the obfuscated code calls: each class wraps the single framework or
// project call its name and its call sites describe.
namespace TalvoDex.Support
{
    internal static class AnchorSetter { public static void Set(Control c, AnchorStyles v) { c.Anchor = v; } }
    internal static class ApplicationRunner { public static void Run(Form f) { Application.Run(f); } }
    internal static class ArrayCopier { public static void Copy(int[] s, int si, int[] d, int di, int n) { Array.Copy(s, si, d, di, n); } }
    internal static class AssemblyOfType { public static Assembly Get(Type t) { return t.Assembly; } }
    internal static class AutoScaleModeSetter { public static void Set(ContainerControl f, AutoScaleMode v) { f.AutoScaleMode = v; } }
    internal static class AutoScaleSetter { public static void Set(ContainerControl f, SizeF v) { f.AutoScaleDimensions = v; } }
    internal static class BackgroundImageLayoutSetter { public static void Set(Control c, ImageLayout v) { c.BackgroundImageLayout = v; } }
    internal static class BackgroundImageSetter { public static void Set(Control c, Image v) { c.BackgroundImage = v; } }
    internal static class BaseFormDisposer { public static void Dispose(Form f, bool disposing) { FormDisposer.Dispose(f, disposing); } }
    internal static class BorderStyleSetter { public static void Set(Label c, BorderStyle v) { c.BorderStyle = v; } }
    internal static class CharAtProvider { public static char At(string s, int i) { return s[i]; } }
    internal static class CheckBoxFactory { public static CheckBoxX Create() { return new CheckBoxX(); } }
    internal static class CheckBoxFlagSetter { public static void Set(CheckBoxX c, bool v) { c.FocusCuesEnabled = v; } }
    internal static class CheckBoxSetter { public static void SetChecked(CheckBoxX c, bool v) { c.Checked = v; } }
    internal static class CheckedChangedHandlerAdder { public static void Add(CheckBoxX c, EventHandler h) { c.CheckedChanged += h; } }
    internal static class CheckedReader2 { public static bool IsChecked(CheckBoxX c) { return c.Checked; } }
    internal static class CheckedSetter { public static void Set(LabelX c, bool v) { c.AutoSize = v; } }
    internal static class ClientSizeSetter { public static void Set(Form f, Size v) { f.ClientSize = v; } }
    internal static class ColorFactory
    {
        public static Color Create() { return SystemColors.ControlText; }
        public static Color GetColor() { return SystemColors.ControlText; }
    }
    internal static class ComponentCleanup { public static void Dispose(IContainer c) { c.Dispose(); } }
    internal static class ControlItemsAccess { public static Control.ControlCollection Get(Control c) { return c.Controls; } }
    internal static class ControlLayout { public static void Suspend(Control c) { c.SuspendLayout(); } }
    internal static class CornerTypeSetter { public static void Set(ElementStyle s, eCornerType v) { s.CornerType = v; } }
    internal static class DocumentViewAccess { public static RichTextBoxX GetCurrentView(frmDocument d) { return d.ActiveEditor; } }
    internal static class ExecutableLocator { public static Assembly GetEntryAssembly() { return Assembly.GetEntryAssembly() ?? typeof(ExecutableLocator).Assembly; } }
    internal static class FileStreamOpener2 { public static string FormatString(string a, string b) { return string.Concat(a, b); } }
    internal static class FontFactory { public static Font Create(string n, float s, FontStyle st, GraphicsUnit u, byte cs) { return new Font(n, s, st, u, cs); } }
    internal static class ForeColorSetter { public static void Set(Control c, Color v) { c.ForeColor = v; } }
    internal static class FormCloser { public static void Close(Form f) { f.Close(); } }
    internal static class FormClosingHandlerAdder { public static void Add(Form f, FormClosingEventHandler h) { f.FormClosing += h; } }
    internal static class FormColorProvider { public static Color Get() { return Color.Magenta; } }
    internal static class FormDisposer
    {
        private static readonly Action<Form, bool> baseDispose = CreateBaseDispose();

        /// <summary>Runs Form.Dispose(bool) itself, not the derived override that calls this.</summary>
        public static void Dispose(Form f, bool disposing)
        {
            baseDispose(f, disposing);
        }

        private static Action<Form, bool> CreateBaseDispose()
        {
            MethodInfo method = typeof(Form).GetMethod("Dispose", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool) }, null);
            System.Reflection.Emit.DynamicMethod call = new System.Reflection.Emit.DynamicMethod("FormDispose", null, new[] { typeof(Form), typeof(bool) }, typeof(Form), true);
            System.Reflection.Emit.ILGenerator il = call.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
            il.Emit(System.Reflection.Emit.OpCodes.Ldarg_1);
            il.Emit(System.Reflection.Emit.OpCodes.Call, method);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            return (Action<Form, bool>)call.CreateDelegate(typeof(Action<Form, bool>));
        }
    }
    internal static class FormShower { public static void Show(Form f) { f.Show(); } }
    internal static class FormShownSetter { public static void Set(Control c, bool v) { c.ResumeLayout(v); } }
    internal static class FormValidator { public static bool IsInvokeRequired(Control c) { return c.InvokeRequired; } }
    internal static class FormatProviderAccess { public static IFormatProvider GetProvider() { return CultureInfo.InvariantCulture; } }
    internal static class ImageSetter { public static void Set(ReflectionImage c, Image v) { c.Image = v; } }
    internal static class ImageStyleAccess { public static ElementStyle GetBackgroundStyle(ReflectionImage c) { return c.BackgroundStyle; } }
    internal static class InstanceHolder052 { public static Assembly LoadAssembly(byte[] b) { return Assembly.Load(b); } }
    internal static class InstanceHolder163 { public static string[] GetResourceNames(Assembly a) { return a.GetManifestResourceNames(); } }
    internal static class InstanceHolder366 { public static string From(string s, int i) { return s.Substring(i); } }
    internal static class Int32Parser { public static int Parse(string s, NumberStyles st) { return int.Parse(s, st); } }
    internal static class Invoker { public static IAsyncResult BeginInvoke(Control c, Delegate d) { return c.BeginInvoke(d); } }
    internal static class LabelColorProvider { public static Color Get() { return Color.White; } }
    internal static class LabelFactory { public static Label Create() { return new Label(); } }
    internal static class LabelFlagSetter { public static void Set(LabelX c, bool v) { c.WordWrap = v; } }
    internal static class LabelXFactory { public static LabelX Create() { return new LabelX(); } }
    internal static class FormBinder
    {
        /// <summary>Hands the main window to the parts that marshal onto its thread.</summary>
        public static void Bind(frmMain f)
        {
            SCThesaurus.Initialise(f);
            UserInfo.Initialise(f);
        }
    }
    internal static class InstanceHolder399 { public static string Spin(string s, bool rtf, Random r, Dictionary<string, string> tags, SpinType t) { return SpinEngine.GenerateSpunContent(s, rtf, r, tags, t); } }
    internal static class MessageActivator { public static void StartMessage(frmMain f, string text) { f.SetTitle(text); } }
    internal static class MainFormActivator { public static void Activate(Form f) { f.Activate(); } }
    internal static class Marker055 { public static void Activate(Form f) { f.Activate(); } }
    internal static class Marker045 { public static ExportProjectTagOptions jzf(Guid g, List<ExportTagOptions> v) { return new ExportProjectTagOptions(g, v); } }
    internal static class Marker149 { public static string GetLastError() { return Copyscape.ErrorDescription; } }
    internal static class Marker196 { public static int GetCredits(string user, string key) { return Copyscape.GetBalance(user, key); } }
    internal static class Marker420 { public static void ShowLog(frmMain f) { f.ShowLog(); } }
    internal static class Marker079 { public static string Convert(object o) { return System.Convert.ToString(o, CultureInfo.InvariantCulture); } }
    internal static class Marker222 { public static Stream OpenResource(Assembly a, string name) { return a.GetManifestResourceStream(name); } }
    internal static class Marker301 { public static string ToText(ref char c) { return c.ToString(); } }
    internal static class MouseHandlerAdder { public static void Add(Control c, MouseEventHandler h) { c.MouseDown += h; } }
    internal static class NameSetter { public static void SetWindowText(Control c, object s) { c.Text = System.Convert.ToString(s); } }
    internal static class NeedsAddChecker { public static void AddToBlackList(string w) { SCSpelling.AddToIgnoreList(w); } }
    internal static class NeedsReplaceChecker { public static void AddToWhiteList(string w) { SCSpelling.AddToUserDictionary(w); } }
    internal static class OptionsApplier { public static void SetInstance(Options o) { Options.Instance = o; } }
    internal static class RandomFiller { public static void Fill(RNGCryptoServiceProvider r, byte[] b) { r.GetBytes(b); } }
    internal static class ResourceFactory { public static ComponentResourceManager Create(Type t) { return new ComponentResourceManager(t); } }
    internal static class ResourceManagerFactory { public static ResourceManager Create(string name, Assembly a) { return new ResourceManager(name, a); } }
    internal static class ResourceObjectGetter { public static object Get(ComponentResourceManager r, string name) { return r.GetObject(name); } }
    internal static class SharedInstanceHolder012 { public static void SetStartPosition(Form f, FormStartPosition v) { f.StartPosition = v; } }
    internal static class SharedInstanceHolder013 { public static IAsyncResult BeginInvoke(Control c, Delegate d, object[] a) { return c.BeginInvoke(d, a); } }
    internal static class SharedInstanceHolder014 { public static ReflectionImage CreateReflectionImage() { return new ReflectionImage(); } }
    internal static class SharedInstanceHolder018 { public static List<string> GetWhiteList() { return SCSpelling.UserDictionary; } }
    internal static class SharedInstanceHolder033 { public static void Set(Form f, bool v) { f.ShowInTaskbar = v; } }
    internal static class SharedInstanceHolder034 { public static void SetCancel(CancelEventArgs e, bool v) { e.Cancel = v; } }
    internal static class SharedInstanceHolder039 { public static List<string> GetBlackList() { return SCSpelling.IgnoreList; } }
    internal static class SharedInstanceHolder054
    {
        public static void SetFormName(Form f, string s) { f.Name = s; }
        public static void SetName(Control c, string s) { c.Name = s; }
    }
    internal static class SharedInstanceHolder055
    {
        public static void CloseSplash(frmSplash s) { s.CloseSplashScreen(); }
        public static void HandleMouse(frmSplash s) { s.CloseSplashScreen(); }
    }
    internal static class SharedInstanceHolder075 { public static void SetBorderStyle(Form f, FormBorderStyle v) { f.FormBorderStyle = v; } }
    internal static class SharedInstanceHolder076 { public static void ShowSplash(frmSplash s) { s.ShowSplashScreen(); } }
    internal static class SharedInstanceHolder096 { public static void Set(Control c, bool v) { typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, v, null); } }
    internal static class SharedInstanceHolder097 { public static frmSplash CreateSplash() { return new frmSplash(); } }
    internal static class SharedInstanceHolder143 { public static void Add(Control.ControlCollection c, Control v) { c.Add(v); } }
    internal static class SharedInstanceHolder144 { public static void UpdateStatus(frmSplash s, string text) { s.UpdateStatusText(text); } }
    internal static class SharedInstanceHolder173 { public static bool AreEqual(string a, string b) { return string.Equals(a, b); } }
    internal static class SharedInstanceHolder177 { public static List<ProjectDataOptions> GetDataOptions(ProjectOptions p) { return p.Projects; } }
    internal static class SharedInstanceHolder196 { public static void SetTextAlign(Label c, ContentAlignment v) { c.TextAlign = v; } }
    internal static class SharedInstanceHolder197 { public static void Apply(Control c) { c.PerformLayout(); } }
    internal static class SharedInstanceHolder217
    {
        public static Options GetInstance() { return Options.Instance; }
        public static Options GetSettings() { return Options.Instance; }
        public static Options njm() { return Options.Instance; }
    }
    internal static class SharedInstanceHolder218 { public static Color GetColor() { return SystemColors.Window; } }
    internal static class SharedInstanceHolder248 { public static void SetTabIndex(Control c, int v) { c.TabIndex = v; } }
    internal static class SharedInstanceHolder249 { public static void Set(Form f, bool v) { f.ShowIcon = v; } }
    internal static class SharedInstanceHolder300 { public static void SetSize(Control c, Size v) { c.Size = v; } }
    internal static class SharedInstanceHolder301 { public static void Set(Form f, bool v) { f.MinimizeBox = v; } }
    internal static class SharedInstanceHolder255 { public static void Apply(frmMain f, frmDocument d) { f.BindDocumentCommands(d); } }
    internal static class SharedInstanceHolder307
    {
        /// <summary>Wires the option events and hands the spelling options to the spell checker, which then loads its dictionaries.</summary>
        public static void Apply(Options o)
        {
            o.RegisterEventHandlers();
            SCSpelling.IgnoreWordsWithDigits = o.Spelling.IgnoreWordsWithDigits;
            SCSpelling.IgnoreWordsInUppercase = o.Spelling.IgnoreWordsInUppercase;
            SCSpelling.AllowSwearWordSuggestions = o.Spelling.AllowSwearWordSuggestions;
            SCSpelling.UserDictionary = o.Spelling.UserDictionary;
            SCSpelling.IgnoreList = o.Spelling.IgnoreList;
            SCSpelling.LoadHunspellDatabase();
        }
    }
    internal static class SharedInstanceHolder324 { public static Guid okv(ProjectOptions p) { return p.ActiveProject; } }
    internal static class SharedInstanceHolder329 { public static ExportProjectTagList olu(ExportOptions e) { return e.Tags; } }
    internal static class SharedInstanceHolder352 { public static void SetLocation(Control c, Point v) { c.Location = v; } }
    internal static class SharedInstanceHolder353 { public static void Set(Form f, bool v) { f.MaximizeBox = v; } }
    internal static class SharedInstanceHolder359 { public static int GetCount(System.Collections.ICollection l) { return l.Count; } }
    internal static class SharedInstanceHolder376 { public static void Add(List<ProjectDataOptions> l, ProjectDataOptions v) { l.Add(v); } }
    internal static class SharedInstanceHolder404 { public static void SetFont(Control c, Font v) { c.Font = v; } }
    internal static class SharedInstanceHolder405 { public static void SetColor(Control c, Color v) { c.ForeColor = v; } }
    internal static class SharedInstanceHolder411 { public static void Reset(Options o, bool all) { o.RestoreDefaults(all); } }
    internal static class StatusReporter { public static void SetStatus(string text) { SplashScreen.UpdateSpashScreenStatus(text); } }
    internal static class StringHelper { public static void Insert(StringBuilder sb, int i, string s) { sb.Insert(i, s); } }
    internal static class StringJoiner { public static string Join(string a, string b, string c) { return string.Concat(a, b, c); } }
    internal static class StringLength { public static int Of(string s) { return s.Length; } }
    internal static class StyleAccessD
    {
        public static ElementStyle GetBackgroundStyle(CheckBoxX c) { return c.BackgroundStyle; }
        public static ElementStyle GetBackgroundStyle(LabelX c) { return c.BackgroundStyle; }
    }
    internal static class StyleSetter { public static void Set(CheckBoxX c, eDotNetBarStyle v) { c.Style = v; } }
    internal static class SubstringHelper { public static string Take(string s, int i, int n) { return s.Substring(i, n); } }
    internal static class TextBoxOptionSetter { public static void Set(TextBoxX c, bool v) { c.TabStop = v; } }
    internal static class TextPropertySetter { public static void Set(ElementStyle s, string v) { s.Class = v; } }
    internal static class TransparencyKeySetter { public static void Set(Form f, Color v) { f.TransparencyKey = v; } }
    internal static class TypeHandleProvider { public static Type GetTypeFromHandle(RuntimeTypeHandle h) { return Type.GetTypeFromHandle(h); } }
    internal static class UInt64Parser { public static ulong Parse(string s, NumberStyles st) { return ulong.Parse(s, st); } }
    internal static class VersionTextFormatter { public static string Format(Assembly a) { return a.GetName().Version.ToString(); } }

    internal sealed partial class StreamHelper
    {
        /// <summary>Reads the whole stream; a missing resource stream gives null.</summary>
        public static byte[] ReadAll(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
