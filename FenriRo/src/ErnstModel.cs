/*
 * Shapes the Ernst data as a view model holding a question list, an additional-location list and
 * two string fields. Questions and locations are plain property bags. The view model's constructor
 * creates both lists so they start empty, not null.
 */
using System.Collections.Generic;

namespace FenriRo
{
    public class ErnstViewModel
    {
        #region [ -- Constructor(s) -- ]

        public ErnstViewModel()
        {
            // Creating both lists here lets callers call Add straight away without a null check.
            // Assigning null through the setters undoes this.
            ErnstQuestions = new List<ErnstQuestion>();
            ErnstAdditionalLocations = new List<ErnstLocation>();
        }

        #endregion [ -- Constructor(s) -- ]

        #region [ -- Properties -- ]

        public bool ErnstQuestionsRequired { get; set; }
        public List<ErnstQuestion> ErnstQuestions { get; set; }
        public List<ErnstLocation> ErnstAdditionalLocations { get; set; }

        public string ErnstPageRec { get; set; }
        public string ErnstLocation { get; set; }

        #endregion [ -- Properties -- ]
    }

    public class ErnstQuestion
    {
        #region [ -- Properties -- ]

        public string Question { get; set; }
        public string Answer { get; set; }
        public string FormattedAnswer { get; set; }
        public string DefaultAnswer { get; set; }
        public bool IsYesNo { get; set; }
        public bool IsYesNoIDontKnow { get; set; }
        public decimal Value { get; set; }
        /// <summary>
        /// Neither Pages nor PagesExcluded is created anywhere in this class, so both are null
        /// until assigned.
        /// </summary>
        public List<string> Pages { get; set; }
        public List<string> PagesExcluded { get; set; }
        public string ApplicableSubJurisdiction { get; set; }
        public string Amount { get; set; }
        public string Element { get; set; }
        public string Calc { get; set; }
        public string HelpText { get; set; }


        #endregion [ -- Properties -- ]
    }

    public class ErnstLocation
    {
        #region [ -- Properties -- ]

        public string Jurisdiction { get; set; }
        public string RecName { get; set; }
        public string JurisdictionType { get; set; }
        public string SubJurisdiction { get; set; }
        public string PageRec { get; set; }
        public string DisplayName { get; set; }

        #endregion [ -- Properties -- ]
    }
}
