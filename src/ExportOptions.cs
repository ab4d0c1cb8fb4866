/*
 * Holds the export settings: per-project tag values, signatures, WordPress sites and data lists,
 * and the export profiles, plus the zip flag, export path and Copyscape settings. ExportOptions
 * owns these collections, and each collection property creates an empty list the first time it is
 * read while its backing field is null. RestoreDefaults uses that behaviour: it nulls most fields
 * and rebuilds the profile list with six fixed profiles. ExportProjectTagList adds lookup and
 * removal by project GUID on top of List, and its entries pair a project GUID with a list of
 * ExportTagOptions.
 */
using System;
using System.Collections.Generic;

using TalvoDex.Spinning;
using TalvoDex.Support;

namespace TalvoDex
{
  /// <summary>
  /// A tag name paired with its list of values; both constructors leave either field null unless
  /// values are passed.
  /// </summary>
  public sealed class ExportTagOptions
  {
    public string TagName;
    public List<string> Values;

    public ExportTagOptions() { }

    public ExportTagOptions(string tagName, List<string> values)
    {
      TagName = tagName;
      Values = values;
    }
  }

  /// <summary>
  /// Groups the tag value lists for one project, keyed by ProjectGuid; TagValues may be null.
  /// </summary>
  public sealed class ExportProjectTagOptions
  {
    public Guid ProjectGuid;
    public List<ExportTagOptions> TagValues;

    public ExportProjectTagOptions() { }

    public ExportProjectTagOptions(Guid project, List<ExportTagOptions> tagValues)
    {
      ProjectGuid = project;
      TagValues = tagValues;
    }
  }

  /// <summary>
  /// A list of per-project tag options with GUID-based Contains and Remove overloads, which sit
  /// beside the item-based ones inherited from List.
  /// </summary>
  public sealed class ExportProjectTagList : List<ExportProjectTagOptions>
  {
    public ExportProjectTagList() { }

    /// <summary>
    /// Returns true if an ExportProjectTagOptions object with a ProjectGuid
    /// that matches the passed parameter and a populated TagValues list is found.
    /// </summary>
    /// <param name="projectGuid">
    /// The GUID of the project to find in the ProjectTagList</param>
    /// <returns>
    /// True if an ExportProjectTagOptions object is found with a ProjectGuid
    /// that matches the passed parameter and a populated TagValues list is found
    /// </returns>
    public bool Contains(Guid projectGuid)
    {
      // An entry counts only if both tests pass, so a matching GUID with null or empty TagValues
      // is skipped. The first hit returns at once, and an empty list returns false.
      foreach (ExportProjectTagOptions project in this)
      {
        if (project.TagValues != null)
        {
          if ((project.TagValues.Count > 0) && (project.ProjectGuid == projectGuid))
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Removes every entry whose ProjectGuid matches, whatever its TagValues hold, and returns true
    /// if at least one was removed.
    /// </summary>
    public bool Remove(Guid projectGuid)
    {
      var ToReturn = false;

      for (var i = 0; i < Count; i++)
      {
        if (this[i].ProjectGuid == projectGuid)
        {
          RemoveAt(i);
          // RemoveAt shifts later items down, so i is stepped back to test the item now at the
          // same index. For [A, A, B] with A matching, i goes 0 → -1 → 0 and the second A is also
          // removed.
          i--;
          ToReturn = true;
        }
      }

      return ToReturn;
    }
  }

  public sealed class ExportOptions
  {
    #region Properties
    
    /// <summary>
    /// This field has no modifier and so is private. It and the other backing fields stay null
    /// until their property is first read or assigned.
    /// </summary>
    ExportProjectTagList _Tags;
    private List<SignatureOptions> _SignatureOptions;
    private WordPressSiteList _WordpressSites;
    private List<WordpressDataOptions> _WordpressCategories;
    private List<WordpressDataOptions> _WordpressKeywords;
    private List<ExportProfileOptions> _Profiles;

    /// <summary>
    /// Plain public fields with inline defaults. RestoreDefaults resets only Zip and ExportPath and
    /// leaves the Copyscape fields as they are.
    /// </summary>
    public bool Zip = false;
    public string ExportPath = "";
    public DocumentSubmissionTypes CopyscapeSubmission;
    public string CopyscapeUser = "";
    public string CopyscapeAPIKey = "";

    #endregion

    #region Generated Properties

    /// <summary>
    /// Creates and caches an empty list on first read, so callers never get null from the getter.
    /// Assigning null makes the next read create a fresh empty list.
    /// </summary>
    public ExportProjectTagList Tags
    {
      get
      {
        return (_Tags != null) ? _Tags : _Tags = new ExportProjectTagList();
      }
      set
      {
        _Tags = value;
      }
    }

    public List<SignatureOptions> Signatures
    {
      get
      {
        return (_SignatureOptions != null) ? _SignatureOptions :
        _SignatureOptions = new List<SignatureOptions>();
      }
      // The first assignment is replaced by the next line, so the setter in effect stores value as
      // given. The same pattern repeats in the setters below.
      set
      {
        _SignatureOptions = (_SignatureOptions != null) ? _SignatureOptions :
        _SignatureOptions = new List<SignatureOptions>();
        _SignatureOptions = value;
      }
    }

    public WordPressSiteList WordpressSites
    {
      get
      {
        return (_WordpressSites != null) ? _WordpressSites : _WordpressSites = new WordPressSiteList();
      }
      set
      {
        //Defaults
        _WordpressSites = (_WordpressSites != null) ? _WordpressSites : _WordpressSites = new WordPressSiteList();
        _WordpressSites = value;
      }
    }

    public List<WordpressDataOptions> WordpressCategories
    {
      get
      {
        return (_WordpressCategories != null) ? _WordpressCategories : _WordpressCategories = new List<WordpressDataOptions>();
      }
      set
      {
        //Defaults
        _WordpressCategories = (_WordpressCategories != null) ? _WordpressCategories : _WordpressCategories = new List<WordpressDataOptions>();
        _WordpressCategories = value;
      }
    }

    public List<WordpressDataOptions> WordpressKeywords
    {
      get
      {
        return (_WordpressKeywords != null) ? _WordpressKeywords : _WordpressKeywords = new List<WordpressDataOptions>();
      }
      set
      {
        //Defaults
        _WordpressKeywords = (_WordpressKeywords != null) ? _WordpressKeywords : _WordpressKeywords = new List<WordpressDataOptions>();
        _WordpressKeywords = value;
      }
    }

    public List<ExportProfileOptions> Profiles
    {
      get
      {
        return (_Profiles != null) ? _Profiles : _Profiles = new List<ExportProfileOptions>();
      }
      set
      {
        //Defaults
        _Profiles = (_Profiles != null) ? _Profiles : _Profiles = new List<ExportProfileOptions>();
        _Profiles = value;
      }
    }

    #endregion

    /// <summary>
    /// Nulling the fields means each collection getter hands out a new empty list on its next read,
    /// so lists held elsewhere are no longer the ones in use. Profiles is then rebuilt through its
    /// getter.
    /// </summary>
    public void RestoreDefaults()
    {
      _Tags = null;
      _SignatureOptions = null;
      _WordpressSites = null;
      _WordpressCategories = null;
      _WordpressKeywords = null;
      // The new list is assigned directly, so the Profiles.Add calls below append to it.
      _Profiles = new List<ExportProfileOptions>();

      Zip = false;
      ExportPath = "";

      SpinFileTypeInfo fileTypeInfo = SpinFileTypeInfo.GetInfo(SpinFileTypes.PlainText);
      // The first profile is enabled, makes 10 copies with a flat signature, and passes null
      // syntax, so its Syntax property reads as an empty list.
      Profiles.Add(new ExportProfileOptions(Guid.NewGuid(), true, ResourceStrings.GetLocalizedString(94185),
                                            fileTypeInfo.Description, ResourceStrings.GetLocalizedString(94206), 10, CopyTypes.NumberOfCopies,
                                            SignatureTypes.Flat, false, 0, null));

      // fileTypeInfo is reused, so this profile and the next three all get the Spin_PlainText description.
      fileTypeInfo = SpinFileTypeInfo.GetInfo(SpinFileTypes.Spin_PlainText);
      // This call uses the ten-argument constructor, so the profile gets four default spin syntax
      // entries. Only this profile and the first one are enabled.
      Profiles.Add(new ExportProfileOptions(Guid.NewGuid(), true, ResourceStrings.GetLocalizedString(94265),
                                            fileTypeInfo.Description, ResourceStrings.GetLocalizedString(94206), 1, CopyTypes.NumberOfCopies,
                                            SignatureTypes.Spin, false, 0));

      Profiles.Add(new ExportProfileOptions(Guid.NewGuid(), false, ResourceStrings.GetLocalizedString(94282),
                                            fileTypeInfo.Description, ResourceStrings.GetLocalizedString(94206), 1, CopyTypes.NumberOfCopies,
                                            SignatureTypes.Spin, true, 1, ResourceStrings.GetLocalizedString(94182),
                                            ResourceStrings.GetLocalizedString(72626), ResourceStrings.GetLocalizedString(73312)));

      Profiles.Add(new ExportProfileOptions(Guid.NewGuid(), false, ResourceStrings.GetLocalizedString(94315),
                                            fileTypeInfo.Description, ResourceStrings.GetLocalizedString(94206), 1, CopyTypes.NumberOfCopies,
                                            SignatureTypes.Flat, false, 2, ResourceStrings.GetLocalizedString(94182),
                                            ResourceStrings.GetLocalizedString(94342), ResourceStrings.GetLocalizedString(73312), ResourceStrings.GetLocalizedString(52207),
                                            ResourceStrings.GetLocalizedString(72626), ResourceStrings.GetLocalizedString(52233)));

      Profiles.Add(new ExportProfileOptions(Guid.NewGuid(), false, ResourceStrings.GetLocalizedString(94345),
                                            fileTypeInfo.Description, ResourceStrings.GetLocalizedString(94206), 1, CopyTypes.NumberOfCopies,
                                            SignatureTypes.Flat, true, 1, ResourceStrings.GetLocalizedString(94384), ResourceStrings.GetLocalizedString(72626),
                                            ResourceStrings.GetLocalizedString(94397)));

      // The last profile uses the HTML description, makes 10 copies with no signature, and, like
      // the first, passes null syntax.
      fileTypeInfo = SpinFileTypeInfo.GetInfo(SpinFileTypes.HTML);
      Profiles.Add(new ExportProfileOptions(Guid.NewGuid(), false, ResourceStrings.GetLocalizedString(29829),
                                            fileTypeInfo.Description, ResourceStrings.GetLocalizedString(94206), 10, CopyTypes.NumberOfCopies,
                                            SignatureTypes.None, false, 0, null));
    }
  }
}
