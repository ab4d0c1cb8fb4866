// ==========================================================================
// Synonym Details
//
// Stores the details of the selected synonym within the thesaurus.
// ==========================================================================


namespace TalvoDex.Thesaurus
{
    /// <summary>
    /// Synonym Details class
    /// </summary>
    public sealed class SynonymDetails
    {
        #region Classes members
        /// <summary>
        /// Values set once in the constructor; nothing else in the class writes them.
        /// </summary>
        private string wordVal;
        private string syn;
        private string project;
        private QualityRating qr;
        #endregion
        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="word">Word</param>
        /// <param name="syn">Synonym</param>
        /// <param name="project">Project</param>
        /// <param name="qr">Quality rating</param>
        public SynonymDetails(string word, string syn, string project,
			   QualityRating qr)
        {
            // Arguments are stored as given, with no null or empty checks, so any property may
            // return null.
            this.wordVal = word;
            this.syn = syn;
            this.project = project;
            this.qr = qr;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Word
        /// </summary>
        public string Word {
            // Each property's setter discards the assigned value, so Word, Synonym, Project and QR
            // always report what the constructor received.
            set{}
            get{return this.wordVal;}
        }
        /// <summary>
        /// Synonym
        /// </summary>
        public string Synonym {
            set{}
            get{return this.syn;}
        }
        /// <summary>
        /// Project
        /// </summary>
        public string Project {
            set{}
            get{return this.project;}
        }
        /// <summary>
        /// Quality rating
        /// </summary>
        public QualityRating QR {
            // QR hands back the stored QualityRating reference exactly as it was passed to the
            // constructor.
            set{}
            get{return this.qr;}
        }
        #endregion
    }
}
