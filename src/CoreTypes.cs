using System;
using System.Globalization;
using System.Xml.Serialization;

namespace TalvoDex
{
    /// <summary>
    /// A run of text in an editor: where it starts and how many characters it holds.
    /// </summary>
    public struct TextMarker
    {
        public int StartPos { get; set; }
        public int Length { get; set; }

        public TextMarker(int startPos, int length)
        {
            StartPos = startPos;
            Length = length;
        }
    }

    /// <summary>
    /// A four-part version with its release text; stored in the user file, so it serialises to XML.
    /// </summary>
    public sealed class SCVersion
    {
        public int Major;
        public int Minor;
        public int Build;
        public int Revision;
        public string Date;

        public SCVersion() { }

        public SCVersion(int major, int minor, int build, int revision, string date)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            Date = date;
        }

        /// <summary>The four parts packed 16 bits each, so versions compare as numbers.</summary>
        [XmlIgnore]
        public long VersionNumber
        {
            get { return ToVersionNumber(Major, Minor, Build, Revision); }
        }

        public static long ToVersionNumber(long major, long minor, long build, long revision)
        {
            return (major << 48) | ((minor & 0xFFFF) << 32) | ((build & 0xFFFF) << 16) | (revision & 0xFFFF);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }
    }

    /// <summary>
    /// The open, separator and close marks that write one level of spin syntax.
    /// </summary>
    public sealed class SpinSyntax
    {
        public string OpenSyntax;
        public string SeparatorSyntax;
        public string CloseSyntax;

        public SpinSyntax() { }

        public SpinSyntax(string openSyntax, string separatorSyntax, string closeSyntax)
        {
            OpenSyntax = openSyntax;
            SeparatorSyntax = separatorSyntax;
            CloseSyntax = closeSyntax;
        }
    }

    /// <summary>How an export profile decides how many copies to write.</summary>
    public enum CopyTypes
    {
        NumberOfCopies,
        OneCopyPerSignature,
        OneCopyPerTag
    }

    /// <summary>Whether an export copy gets no signature, a plain one, or a spun one.</summary>
    public enum SignatureTypes
    {
        None,
        Flat,
        Spin
    }

    /// <summary>What the plagiarism check submits: the view on screen or one random spin.</summary>
    public enum DocumentSubmissionTypes
    {
        CurrentView,
        RandomSpin
    }
}
