/*
 * Defines the data that export profiles carry: a signature text tied to a project, per-project
 * copy settings, and ExportProfileOptions itself. ExportProfileOptions holds a profile's defaults
 * (enabled, copy count and type, file type, filename, signature type, double spacing, depth) and a
 * list of spin syntax entries. Every parameterised constructor funnels into the eleven-argument
 * one, and the shorter ones build the syntax list from three-string groups. The Syntax and
 * ProjectCopies getters create an empty list on first read if none is set.
 */
using System;
using System.Collections.Generic;

using TalvoDex.Spinning;
using TalvoDex.Support;

namespace TalvoDex
{
  /// <summary>
  /// A signature text linked to a project by ProjectGuid; SignatureGuid identifies the signature
  /// itself.
  /// </summary>
  public sealed class SignatureOptions
  {
    public Guid SignatureGuid;
    public Guid ProjectGuid;
    public string Signature;

    public SignatureOptions() { }

    public SignatureOptions(Guid signatureGuid, Guid projectGuid, string signature)
    {
      SignatureGuid = signatureGuid;
      ProjectGuid = projectGuid;
      Signature = signature;
    }
  }

  /// <summary>
  /// Enabled, copy count and copy type for one project, mirroring the profile's DefaultEnable,
  /// DefaultCopies and DefaultCopyType fields.
  /// </summary>
  public sealed class ExportProfileProjectOptions
  {
    public Guid ProjectGuid;
    public bool Enabled;
    public int Copies;
    public CopyTypes CopyType;

    public ExportProfileProjectOptions() { }

    public ExportProfileProjectOptions(Guid projectGuid, bool enabled, int copies, CopyTypes copyType)
    {
      ProjectGuid = projectGuid;
      Enabled = enabled;
      Copies = copies;
      CopyType = copyType;
    }
  }

  /// <summary>
  /// An export profile: its default settings, an ordered list of spin syntax entries, and a list of
  /// per-project copy settings.
  /// </summary>
  public sealed class ExportProfileOptions
  {
    public Guid ProfileGuid;
    public bool DefaultEnable;
    public int DefaultCopies;
    public string Name;
    public string FileType;
    public string Filename;
    public SignatureTypes SignatureType;
    public CopyTypes DefaultCopyType;
    public bool DoubleSpace;
    public int Depth;
    /// <summary>
    /// Private backing fields for the properties below, which replace a null with an empty list
    /// when read.
    /// </summary>
    List<SpinSyntax> _Syntax;
    List<ExportProfileProjectOptions> _ProjectCopies;

    #region Constructors
    /// <summary>
    /// The parameterless constructor leaves every field at its default value. XmlSerializer needs
    /// such a public constructor if it serialises this type.
    /// </summary>
    public ExportProfileOptions() { }

    /// <summary>
    /// Every other constructor chains here. Syntax is assigned through its property, so a null
    /// argument is stored and becomes an empty list on the first read.
    /// </summary>
    public ExportProfileOptions(Guid profileGuid, bool enable, string name, string fileType,
                                string filename, int copies, CopyTypes copyType, SignatureTypes signatureType,
                                bool doubleSpace, int depth, List<SpinSyntax> syntax)
    {
      ProfileGuid = profileGuid;
      DefaultEnable = enable;
      Name = name;
      FileType = fileType;
      Filename = filename;
      DefaultCopies = copies;
      DefaultCopyType = copyType;
      SignatureType = signatureType;
      DoubleSpace = doubleSpace;
      Depth = depth;
      Syntax = syntax;
    }

    /// <summary>
    /// Builds four SpinSyntax entries from the same three localized strings. Each call creates its
    /// own list and entries, so profiles never share them.
    /// </summary>
    public ExportProfileOptions(Guid profileGuid, bool enable, string name, string fileType,
                                string filename, int copies, CopyTypes copyType, SignatureTypes signatureType,
                                bool doubleSpace, int depth)
      : this(profileGuid, enable, name, fileType, filename, copies, copyType, signatureType,
             doubleSpace, depth, new List<SpinSyntax>() { 
             new SpinSyntax(ResourceStrings.GetLocalizedString(94182), ResourceStrings.GetLocalizedString(72626), ResourceStrings.GetLocalizedString(73312)),
             new SpinSyntax(ResourceStrings.GetLocalizedString(94182), ResourceStrings.GetLocalizedString(72626), ResourceStrings.GetLocalizedString(73312)),
             new SpinSyntax(ResourceStrings.GetLocalizedString(94182), ResourceStrings.GetLocalizedString(72626), ResourceStrings.GetLocalizedString(73312)),
             new SpinSyntax(ResourceStrings.GetLocalizedString(94182), ResourceStrings.GetLocalizedString(72626), ResourceStrings.GetLocalizedString(73312))
    })
    { }


    /// <summary>
    /// Wraps a single open/separator/close triple into a one-entry syntax list.
    /// </summary>
    public ExportProfileOptions(Guid profileGuid, bool enable, string name, string fileType,
                                string filename, int copies, CopyTypes copyType, SignatureTypes signatureType,
                                bool doubleSpace, int depth, string spin1Open, string spin1Separator, string spin1Close)
      : this(profileGuid, enable, name, fileType, filename, copies, copyType, signatureType,
             doubleSpace, depth, new List<SpinSyntax>() { 
             new SpinSyntax(spin1Open, spin1Separator, spin1Close)
    })
    { }

    /// <summary>
    /// Two triples become a two-entry syntax list, in argument order.
    /// </summary>
    public ExportProfileOptions(Guid profileGuid, bool enable, string name, string fileType,
                                string filename, int copies, CopyTypes copyType, SignatureTypes signatureType,
                                bool doubleSpace, int depth, string spin1Open, string spin1Separator, string spin1Close,
                                string spin2Open, string spin2Separator, string spin2Close)
      : this(profileGuid, enable, name, fileType, filename, copies, copyType, signatureType,
             doubleSpace, depth, new List<SpinSyntax>() { 
             new SpinSyntax(spin1Open, spin1Separator, spin1Close),
             new SpinSyntax(spin2Open, spin2Separator, spin2Close)
    })
    { }

    /// <summary>
    /// Four triples become a four-entry syntax list, in argument order.
    /// </summary>
    public ExportProfileOptions(Guid profileGuid, bool enable, string name, string fileType,
                                string filename, int copies, CopyTypes copyType, SignatureTypes signatureType,
                                bool doubleSpace, int depth, string spin1Open, string spin1Separator, string spin1Close,
                                string spin2Open, string spin2Separator, string spin2Close, string spin3Open,
                                string spin3Separator, string spin3Close, string spin4Open, string spin4Separator,
                                string spin4Close)
      : this(profileGuid, enable, name, fileType, filename, copies, copyType, signatureType,
             doubleSpace, depth, new List<SpinSyntax>() { 
             new SpinSyntax(spin1Open, spin1Separator, spin1Close),
             new SpinSyntax(spin2Open, spin2Separator, spin2Close),
             new SpinSyntax(spin3Open, spin3Separator, spin3Close),
             new SpinSyntax(spin4Open, spin4Separator, spin4Close)
    })
    { }

    #endregion

    #region Generated Properties

    /// <summary>
    /// The getter writes the result back to _Syntax, so the list it creates on first read is reused
    /// by later reads.
    /// </summary>
    public List<SpinSyntax> Syntax { 
      get {
        return _Syntax = (_Syntax != null) ? _Syntax : new List<SpinSyntax>(); 
      }
      set {
        _Syntax = value;
      }
    }

    /// <summary>
    /// The same lazy pattern as Syntax; per-project entries start empty until added.
    /// </summary>
    public List<ExportProfileProjectOptions> ProjectCopies { 
      get {
        return _ProjectCopies = (_ProjectCopies != null) ?
        _ProjectCopies : new List<ExportProfileProjectOptions>(); 
      }
      set {
        _ProjectCopies = value;
      }
    }

    #endregion
  }
}
